/*
 * Runs the FAQ client through a full round trip against the service named in appsettings.json.
 * Configuration comes from the JSON file overlaid by command-line arguments, the client components
 * are registered into a container, and the client is resolved inside a scope. It then creates an
 * English and a German entry, lists, finds, replaces, partially updates, deletes and finds again,
 * printing each reply as JSON. Every call after the first create uses that entry's Id, so the
 * order of steps matters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Newtonsoft.Json;

using GALREVAN.Dictionary.FAQs.Client;
using GALREVAN.Dictionary.Models;

namespace Example
{
    /// <summary>
    /// Uses the client as a host application does: configuration, registration, a scope.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // Command-line arguments are added after the JSON file, so a key given both ways, such
            // as applicationId, takes the command-line value.
            IConfiguration configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .AddCommandLine(args)
                .Build();
            ServiceCollection services = new ServiceCollection();
            // Registered as IConfiguration, the type of the variable, so components that ask for
            // IConfiguration get this instance.
            services.AddSingleton(configuration);
            services.RegisterFAQsClientComponents(configuration);
            using ServiceProvider provider = services.BuildServiceProvider();
            using IServiceScope scope = provider.CreateScope();
            IFAQsServiceClient client = scope.ServiceProvider.GetRequiredService<IFAQsServiceClient>();
            // TryParse also returns false for a missing setting, so the run then uses a new random
            // application id.
            Guid app = Guid.TryParse(configuration["applicationId"], out Guid given) ? given : Guid.NewGuid();
            Console.WriteLine("application: " + app);

            var created = await client.CreateFAQ(app, new QuestionAnswerUpdateResquestModel { Question = "How do I reset my password?", Answer = "Use the link on the sign-in page.", Labels = new List<string> { "account" }, LanguageCode = "en" });
            Print("create", created);
            Print("create", await client.CreateFAQ(app, new QuestionAnswerUpdateResquestModel { Question = "Wie ändere ich mein Passwort?", Answer = "In den Einstellungen.", Labels = new List<string> { "account" }, LanguageCode = "de" }));
            Guid id = created.Data.Id;
            Print("list account/en", await client.GetFAQs(app, new List<string> { "account" }, "en"));
            Print("find", await client.FindFAQ(app, id));
            Print("update", await client.UpdateFAQ(app, id, new QuestionAnswerUpdateResquestModel { Question = "How do I change my password?", Answer = "Under Settings.", Labels = new List<string> { "account", "security" }, LanguageCode = "en" }));
            Print("partial update", await client.UpdatePatchBank(app, id, new QuestionAnswerPatchUpdateResquestModel { Answer = "Under Settings, then Security." }));
            Print("delete", await client.DeleteFAQ(app, id));
            // The tests expect a find for a deleted id to give null, which SerializeObject prints
            // as null.
            Print("find after delete", await client.FindFAQ(app, id));
        }

        private static void Print(string step, object result)
        {
            Console.WriteLine(step + ": " + JsonConvert.SerializeObject(result));
        }
    }
}
