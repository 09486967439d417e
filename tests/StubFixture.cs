/*
 * xUnit runs InitializeAsync once before the first test of a class that uses the fixture, and
 * DisposeAsync after its last test. The service listens on port 0 so the system picks a free port,
 * and the address it reports once started becomes the client's base URL, along with an API key.
 * DisposeAsync releases the client container before stopping the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

using Xunit;

namespace GALREVAN.Dictionary.FAQs.Client.Tests
{
    /// <summary>
    /// Starts the FAQ service stand-in on a free port and registers the client against it.
    /// </summary>
    public class StubFixture : IAsyncLifetime
    {
        private WebApplication _stub;
        private ServiceProvider _provider;

        public IFAQsServiceClient Client { get; private set; }

        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            _stub = FAQService.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _stub.StartAsync();
            Url = _stub.Urls.First();
            _provider = ClientSetupTests.Provider(new Dictionary<string, string>
            {
                ["FAQServiceSettings:ServiceBaseUrl"] = Url,
                ["FAQServiceSettings:APIKey"] = "test-key",
            });
            Client = _provider.CreateScope().ServiceProvider.GetRequiredService<IFAQsServiceClient>();
        }

        public async Task DisposeAsync()
        {
            _provider.Dispose();
            await _stub.DisposeAsync();
        }
    }
}
