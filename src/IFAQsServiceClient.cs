/*
 * Contract for the FAQ client that ServiceCollectionExtensions binds to FAQsServiceClient. Every
 * method takes the application id, which the implementation uses to choose per-application
 * settings and sends as X-ApplicationId. Results wrap QuestionAnswerResponseModel in either a
 * paged or a single-object envelope. The implementation returns null instead of an envelope
 * without Data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Dictionary.Models;

namespace GALREVAN.Dictionary.FAQs.Client
{
    public interface IFAQsServiceClient
    {
        Task<ResponsePagination<QuestionAnswerResponseModel>> GetFAQs(Guid applicationId, [FromQuery] List<string> labels, [FromQuery] string languageCode, [FromQuery] int page = 1, [FromQuery] int size = 20);
        Task<ResponseObject<QuestionAnswerResponseModel>> FindFAQ(Guid applicationId, Guid faqId);
        Task<ResponseObject<QuestionAnswerResponseModel>> CreateFAQ(Guid applicationId, QuestionAnswerUpdateResquestModel model);
        Task<ResponseObject<QuestionAnswerResponseModel>> UpdateFAQ(Guid applicationId, Guid faqId, QuestionAnswerUpdateResquestModel model);
        Task<ResponseObject<QuestionAnswerResponseModel>> UpdatePatchBank(Guid applicationId, Guid faqId, QuestionAnswerPatchUpdateResquestModel model);
        Task<ResponseObject<QuestionAnswerResponseModel>> DeleteFAQ(Guid applicationId, Guid faqId);
    }
}
