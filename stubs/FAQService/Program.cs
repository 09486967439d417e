// Stand-in for the remote FAQ service, which can't be had here: it keeps one in-memory catalogue
// per X-ApplicationId and serves exactly the routes FAQsServiceClient calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;

namespace FAQService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Builds the service without starting it; "--urls" in args sets where it listens.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            Dictionary<string, List<QuestionAnswerResponseModel>> catalogues = new Dictionary<string, List<QuestionAnswerResponseModel>>();
            SemaphoreSlim gate = new SemaphoreSlim(1);

            // One request at a time, so the catalogues need no locks of their own.
            app.Use(async (context, next) =>
            {
                HttpRequest request = context.Request;
                Console.WriteLine($"{request.Method} {request.Path}{request.QueryString} X-ApplicationId: {request.Headers["X-ApplicationId"]} Authorization: {request.Headers.Authorization}");
                await gate.WaitAsync();
                try
                {
                    await next(context);
                }
                finally
                {
                    gate.Release();
                }
            });

            List<QuestionAnswerResponseModel> Catalogue(HttpRequest request)
            {
                string applicationId = request.Headers["X-ApplicationId"].ToString();
                if (!catalogues.TryGetValue(applicationId, out List<QuestionAnswerResponseModel> catalogue))
                    catalogues[applicationId] = catalogue = new List<QuestionAnswerResponseModel>();
                return catalogue;
            }

            QuestionAnswerResponseModel Find(HttpRequest request, Guid id)
            {
                return Catalogue(request).Find(faq => faq.Id == id);
            }

            RouteGroupBuilder faqs = app.MapGroup("/v1/faqs");
            faqs.MapGet("", (HttpRequest request, string[] labels, string languageCode, int page = 1, int size = 20) =>
            {
                IEnumerable<QuestionAnswerResponseModel> found = Catalogue(request).Where(faq =>
                    (labels.Length == 0 || (faq.Labels != null && faq.Labels.Intersect(labels).Any()))
                    && (string.IsNullOrEmpty(languageCode) || faq.LanguageCode == languageCode));
                return new ResponsePagination<QuestionAnswerResponseModel> { Data = found.Skip((page - 1) * size).Take(size).ToList() };
            });
            faqs.MapGet("/{id:guid}", (HttpRequest request, Guid id) => Reply(Find(request, id)));
            faqs.MapPost("", (HttpRequest request, QuestionAnswerUpdateResquestModel model) =>
            {
                QuestionAnswerResponseModel faq = new QuestionAnswerResponseModel { Id = Guid.NewGuid() };
                Catalogue(request).Add(faq);
                return Reply(Replace(faq, model));
            });
            faqs.MapPut("/{id:guid}", (HttpRequest request, Guid id, QuestionAnswerUpdateResquestModel model) => Reply(Replace(Find(request, id), model)));
            faqs.MapPatch("/{id:guid}", (HttpRequest request, Guid id, QuestionAnswerPatchUpdateResquestModel model) =>
            {
                QuestionAnswerResponseModel faq = Find(request, id);
                if (faq != null)
                {
                    faq.Question = model.Question ?? faq.Question;
                    faq.Answer = model.Answer ?? faq.Answer;
                    faq.Labels = model.Labels ?? faq.Labels;
                    faq.LanguageCode = model.LanguageCode ?? faq.LanguageCode;
                }
                return Reply(faq);
            });
            faqs.MapDelete("/{id:guid}", (HttpRequest request, Guid id) =>
            {
                QuestionAnswerResponseModel faq = Find(request, id);
                Catalogue(request).Remove(faq);
                return Reply(faq);
            });
            return app;
        }

        private static QuestionAnswerResponseModel Replace(QuestionAnswerResponseModel faq, QuestionAnswerUpdateResquestModel model)
        {
            if (faq != null)
            {
                faq.Question = model.Question;
                faq.Answer = model.Answer;
                faq.Labels = model.Labels;
                faq.LanguageCode = model.LanguageCode;
            }
            return faq;
        }

        private static IResult Reply(QuestionAnswerResponseModel faq)
        {
            if (faq == null)
                return Results.NotFound();
            return Results.Ok(new ResponseObject<QuestionAnswerResponseModel> { Data = faq });
        }
    }
}
