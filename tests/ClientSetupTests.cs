/*
 * Checks how the client is registered for dependency injection and how it picks its address and
 * headers per application. Provider builds a container from in-memory configuration as a host
 * would, and StubFixture reuses it. Settings come from the FAQServiceSettings section, while a
 * section named after an application id supplies that application's own values. The address and
 * header tests call the protected builders through ExposedFAQsServiceClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Xunit;

namespace GALREVAN.Dictionary.FAQs.Client.Tests
{
    public class ClientSetupTests
    {
        private static readonly Guid OwnApp = Guid.NewGuid();

        internal static ServiceProvider Provider(Dictionary<string, string> values)
        {
            IConfiguration configuration = new ConfigurationBuilder().AddInMemoryCollection(values).Build();
            ServiceCollection services = new ServiceCollection();
            // Registered before the client components so that constructors asking for
            // IConfiguration, such as the one of ExposedFAQsServiceClient, can be satisfied.
            services.AddSingleton(configuration);
            services.RegisterFAQsClientComponents(configuration);
            return services.BuildServiceProvider();
        }

        private static string Header(HttpRequestHeaders headers, string name)
        {
            // Multiple values are joined with commas; an absent header gives null, which the
            // Assert.Null checks rely on.
            return headers.TryGetValues(name, out IEnumerable<string> values) ? string.Join(",", values) : null;
        }

        [Fact]
        public void Registration_BindsDefaultSectionAndGivesANewClientPerScope()
        {
            using ServiceProvider provider = Provider(new Dictionary<string, string> { ["FAQServiceSettings:ServiceBaseUrl"] = "http://faqs.test" });

            Assert.Equal("http://faqs.test", provider.GetRequiredService<FAQServiceSettings>().ServiceBaseUrl);
            using IServiceScope first = provider.CreateScope();
            using IServiceScope second = provider.CreateScope();
            IFAQsServiceClient client = first.ServiceProvider.GetRequiredService<IFAQsServiceClient>();
            Assert.IsType<FAQsServiceClient>(client);
            Assert.Same(client, first.ServiceProvider.GetRequiredService<IFAQsServiceClient>());
            // The test expects a scoped lifetime: the same instance within one scope, another
            // instance in a second scope.
            Assert.NotSame(client, second.ServiceProvider.GetRequiredService<IFAQsServiceClient>());
        }

        [Fact]
        public void Settings_ApplicationWithOwnSectionGetsItsAddressOthersTheDefault()
        {
            using ServiceProvider provider = Provider(new Dictionary<string, string>
            {
                ["FAQServiceSettings:ServiceBaseUrl"] = "http://default.test",
                [OwnApp + ":ServiceBaseUrl"] = "http://own.test",
            });
            // The subclass is not registered, so ActivatorUtilities builds it with IConfiguration
            // and FAQServiceSettings taken from the provider.
            ExposedFAQsServiceClient client = ActivatorUtilities.CreateInstance<ExposedFAQsServiceClient>(provider);

            Assert.Equal("http://own.test/v1/faqs", client.Url(OwnApp, "/v1/faqs"));
            // A random id has no section of its own, so it falls back to the default address.
            Assert.Equal("http://default.test/v1/faqs", client.Url(Guid.NewGuid(), "/v1/faqs"));
        }

        [Fact]
        public void Headers_FollowCredentialPrecedenceAndKeepNothingFromAnEarlierCall()
        {
            // Each application gets more credentials than the one before: publicApp a public key,
            // basicApp adds a basic key, keyApp adds an API key, plainApp has none.
            Guid publicApp = Guid.NewGuid(), basicApp = Guid.NewGuid(), keyApp = Guid.NewGuid(), plainApp = Guid.NewGuid();
            using ServiceProvider provider = Provider(new Dictionary<string, string>
            {
                ["FAQServiceSettings:ServiceBaseUrl"] = "http://default.test",
                [publicApp + ":PublicKey"] = "pub-1",
                [basicApp + ":BasicAuthKey"] = "Basic YWJj",
                [basicApp + ":PublicKey"] = "pub-2",
                [keyApp + ":APIKey"] = "key-1",
                [keyApp + ":BasicAuthKey"] = "Basic ZGVm",
                [keyApp + ":PublicKey"] = "pub-3",
            });
            ExposedFAQsServiceClient client = ActivatorUtilities.CreateInstance<ExposedFAQsServiceClient>(provider);

            HttpRequestHeaders headers = client.Headers(publicApp);
            Assert.Equal(publicApp.ToString(), Header(headers, "X-ApplicationId"));
            Assert.Equal("Bearer pub-1", Header(headers, "Authorization"));
            Assert.Equal("pub-1", Header(headers, "X-PublicKey"));

            // The same client and header collection are reused, so the X-PublicKey left by the
            // publicApp call must be gone; the basic key outranks the public key and is sent as
            // configured.
            headers = client.Headers(basicApp);
            Assert.Equal(basicApp.ToString(), Header(headers, "X-ApplicationId"));
            Assert.Equal("Basic YWJj", Header(headers, "Authorization"));
            Assert.Null(Header(headers, "X-PublicKey"));

            headers = client.Headers(keyApp);
            // An API key outranks both others and is sent as the whole Authorization value, with
            // no scheme.
            Assert.Equal("key-1", Header(headers, "Authorization"));

            headers = client.Headers(plainApp);
            Assert.Equal(plainApp.ToString(), Header(headers, "X-ApplicationId"));
            Assert.Null(Header(headers, "Authorization"));
        }
    }
}
