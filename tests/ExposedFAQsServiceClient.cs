/*
 * Test subclass that makes the client's protected URL and header building callable and runs
 * HeadersBuilt right after the base build for an application. Headers returns the shared Client's
 * DefaultRequestHeaders, so it shows only the last build on this instance.
 */
using System;
using System.Net.Http.Headers;

using Microsoft.Extensions.Configuration;

namespace GALREVAN.Dictionary.FAQs.Client.Tests
{
    /// <summary>
    /// Reaches the protected URL and header building of the client.
    /// </summary>
    public class ExposedFAQsServiceClient : FAQsServiceClient
    {
        public ExposedFAQsServiceClient(IConfiguration configuration, FAQServiceSettings settings) : base(configuration, settings)
        {
        }

        public Action<Guid> HeadersBuilt { get; set; }

        protected override void BuildHttpClient(Guid applicationId)
        {
            base.BuildHttpClient(applicationId);
            HeadersBuilt?.Invoke(applicationId);
        }

        public string Url(Guid applicationId, string path)
        {
            return BuildUrl(applicationId, path);
        }

        public HttpRequestHeaders Headers(Guid applicationId)
        {
            BuildHttpClient(applicationId);
            return Client.DefaultRequestHeaders;
        }
    }
}
