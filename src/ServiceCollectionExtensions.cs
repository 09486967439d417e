/*
 * Registers the FAQ client with dependency injection. The "FAQServiceSettings" section is bound
 * once and registered as the singleton default settings, and the client is added as scoped so that
 * each scope gets its own instance.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using GALREVAN.Dictionary.FAQs.Client.Configs;

namespace GALREVAN.Dictionary.FAQs.Client
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterFAQsClientComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // ConfigurationBinder.Get returns null when the section is absent.
            FAQServiceSettings faqServiceSettings = configuration.GetSection("FAQServiceSettings").Get<FAQServiceSettings>();
            services.AddSingleton(typeof(FAQServiceSettings), faqServiceSettings);

            services.AddScoped<IFAQsServiceClient, FAQsServiceClient>();

            return services;
        }
    }
}
