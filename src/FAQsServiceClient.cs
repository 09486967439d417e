/*
 * Calls the remote FAQ REST API on behalf of one application at a time. Each public method builds
 * a URL from that application's settings and sends the request through Send. It then parses the
 * JSON body into a response envelope with Newtonsoft.Json. Settings come from configuration keyed
 * by the application id, falling back to the injected default. Send holds a lock on the shared
 * Client while BuildHttpClient rewrites its default headers and the request starts, so concurrent
 * calls for different applications don't pick up each other's headers. Every call returns null
 * when the body parses to null or carries no Data, whatever the HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;

using System.Text;

using GALREVAN.Dictionary.FAQs.Client.Configs;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Configuration;
using GALREVAN.Framework.ServiceClient;
using GALREVAN.Dictionary.Models;

namespace GALREVAN.Dictionary.FAQs.Client
{
    public class FAQsServiceClient : BaseServiceClient, IFAQsServiceClient
    {
        /// <summary>
        /// Searched per application in GetFAQSettings.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Fallback used when configuration holds no entry for the application; the same object is
        /// also handed to the base class.
        /// </summary>
        private readonly FAQServiceSettings _settings;

        /// <summary>
        /// Path appended to ServiceBaseUrl; the item routes add "/{faqId}" to it.
        /// </summary>
        private String baseUrl = "/v1/faqs";

        public FAQsServiceClient(IConfiguration configuration, FAQServiceSettings settings) : base(settings)
        {
            _configuration = configuration;
            _settings = settings;
        }

        /// <summary>
        /// Labels and language code are escaped; labels repeat as "&amp;labels=a&amp;labels=b".
        /// </summary>
        public async Task<ResponsePagination<QuestionAnswerResponseModel>> GetFAQs(Guid applicationId, [FromQuery] List<string> labels, [FromQuery] string languageCode, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            // Example: page 2 and size 10 give ServiceBaseUrl + "/v1/faqs?page=2&size=10"; both
            // values are sent exactly as given.
            String url = BuildUrl(applicationId, baseUrl ?? "") + "?page=" + page + "&size=" + size;
            if (labels != null && labels.Any())
            {
                // Each label adds its own parameter, so a label of "a b" becomes "&labels=a%20b";
                // a null entry makes Uri.EscapeDataString throw ArgumentNullException.
                labels.ForEach(label =>
                {
                    url = url + "&labels=" + Uri.EscapeDataString(label);
                });
            }
            // A null code and an empty code both leave the parameter out entirely.
            if (!string.IsNullOrEmpty(languageCode))
            {
                url = url + "&languageCode=" + Uri.EscapeDataString(languageCode);
            }
            // Send applies this application's headers before the request starts.
            var response = await Send(applicationId, () => Client.GetAsync(url));
            var responseModel = JsonConvert.DeserializeObject<ResponsePagination<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            // Newtonsoft returns null for an empty body, so a response with no content ends up
            // here as well.
            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        public async Task<ResponseObject<QuestionAnswerResponseModel>> FindFAQ(Guid applicationId, Guid faqId)
        {
            // The Guid is interpolated in its default hyphenated form.
            string url = BuildUrl(applicationId, baseUrl + $"/{faqId}");

            var response = await Send(applicationId, () => Client.GetAsync(url));
            var responseModel = JsonConvert.DeserializeObject<ResponseObject<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        public async Task<ResponseObject<QuestionAnswerResponseModel>> CreateFAQ(Guid applicationId, QuestionAnswerUpdateResquestModel model)
        {
            string url = BuildUrl(applicationId, baseUrl ?? "");

            // The whole model is serialized as UTF-8 JSON with an application/json content type.
            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            var response = await Send(applicationId, () => Client.PostAsync(url, stringContent));
            var responseModel = JsonConvert.DeserializeObject<ResponseObject<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        public async Task<ResponseObject<QuestionAnswerResponseModel>> UpdateFAQ(Guid applicationId, Guid faqId, QuestionAnswerUpdateResquestModel model)
        {
            string url = BuildUrl(applicationId, baseUrl + $"/{faqId}");

            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            // Sent as PUT to the same item URL that UpdatePatchBank and DeleteFAQ use.
            var response = await Send(applicationId, () => Client.PutAsync(url, stringContent));
            var responseModel = JsonConvert.DeserializeObject<ResponseObject<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        public async Task<ResponseObject<QuestionAnswerResponseModel>> UpdatePatchBank(Guid applicationId, Guid faqId, QuestionAnswerPatchUpdateResquestModel model)
        {
            string url = BuildUrl(applicationId, baseUrl + $"/{faqId}");

            StringContent stringContent = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            // Uses the same URL and body handling as UpdateFAQ, but with PATCH and the patch model
            // type.
            var response = await Send(applicationId, () => Client.PatchAsync(url, stringContent));
            var responseModel = JsonConvert.DeserializeObject<ResponseObject<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        public async Task<ResponseObject<QuestionAnswerResponseModel>> DeleteFAQ(Guid applicationId, Guid faqId)
        {
            string url = BuildUrl(applicationId, baseUrl + $"/{faqId}");

            var response = await Send(applicationId, () => Client.DeleteAsync(url));
            // The delete response body is parsed like the others, so a reply with no content
            // yields null.
            var responseModel = JsonConvert.DeserializeObject<ResponseObject<QuestionAnswerResponseModel>>(await response.Content.ReadAsStringAsync());

            if (responseModel == null || responseModel.Data == null)
                return null;

            return responseModel;
        }

        /// <summary>
        /// Rewrites default headers on the shared Client; calls build them through Send.
        /// </summary>
        protected virtual void BuildHttpClient(Guid applicationId)
        {
            // Resolved separately from BuildUrl, with the same fallback rule, so the credential
            // and the base URL come from the same source.
            FAQServiceSettings settings = GetFAQSettings(applicationId);

            // Remove comes before Add because Add appends; without it the header would collect
            // values from earlier calls.
            Client.DefaultRequestHeaders.Remove("X-ApplicationId");
            Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());

            // Authorization and X-PublicKey are cleared even if no credential is configured, so the
            // request then goes unauthenticated.
            Client.DefaultRequestHeaders.Remove("Authorization");
            Client.DefaultRequestHeaders.Remove("X-PublicKey");

            // Only the first non-empty credential is used, in the order API key, basic auth key,
            // public key. APIKey and BasicAuthKey go into Authorization verbatim, so any scheme
            // prefix must be part of the configured value.
            if (!string.IsNullOrEmpty(settings.APIKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", settings.APIKey);
            }
            //check basic auth
            else if (!string.IsNullOrEmpty(settings.BasicAuthKey))
            {
                Client.DefaultRequestHeaders.Add("Authorization", settings.BasicAuthKey);
            }
            //check public key
            else if (!string.IsNullOrEmpty(settings.PublicKey))
            {
                Client.DefaultRequestHeaders.Add("X-PublicKey", settings.PublicKey);
                // The public key is sent twice, once as X-PublicKey and once as a Bearer token.
                Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + settings.PublicKey);
            }
        }

        /// <summary>
        /// A request copies the default headers as it starts, so both happen under one lock.
        /// </summary>
        private Task<HttpResponseMessage> Send(Guid applicationId, Func<Task<HttpResponseMessage>> send)
        {
            // The lock covers only the synchronous start of the request; the returned task
            // completes outside it.
            lock (Client)
            {
                BuildHttpClient(applicationId);
                return send();
            }
        }

        protected virtual string BuildUrl(Guid applicationId, string url)
        {
            FAQServiceSettings settings = GetFAQSettings(applicationId);

            // Plain concatenation inserts no slash, so a ServiceBaseUrl ending in "/" would
            // produce "//v1/faqs".
            return settings.ServiceBaseUrl + url;
        }

        protected virtual FAQServiceSettings GetFAQSettings(Guid applicationId)
        {
            // A configured entry found under the application id takes precedence over the injected
            // default.
            FAQServiceSettings settings = _configuration.GetSetting<FAQServiceSettings>(applicationId.ToString());

            if (settings == null)
                return _settings;

            return settings;
        }
    }
}
