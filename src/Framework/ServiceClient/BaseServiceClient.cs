using System.Net.Http;

using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Framework.ServiceClient
{
    /// <summary>
    /// Gives each client instance its own HttpClient; it has no BaseAddress, so callers send
    /// absolute URLs.
    /// </summary>
    public abstract class BaseServiceClient
    {
        protected HttpClient Client { get; } = new HttpClient();

        protected BaseServiceClient(BaseServiceSettings settings)
        {
        }
    }
}
