/*
 * Runs every client call over HTTP against the service that StubFixture starts once for this
 * class. xUnit makes a new instance for each test, so each test gets its own _app id. Because the
 * service keeps entries per application id, entries made by other tests never appear in this
 * test's lists. Create posts one entry with a single label and an answer of "A: " plus the
 * question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Configuration;

using GALREVAN.Dictionary.Models;

using Xunit;

namespace GALREVAN.Dictionary.FAQs.Client.Tests
{
    public class FAQCallTests : IClassFixture<StubFixture>
    {
        private readonly IFAQsServiceClient _client;
        private readonly Guid _app = Guid.NewGuid();
        private readonly string _url;

        public FAQCallTests(StubFixture stub)
        {
            _client = stub.Client;
            _url = stub.Url;
        }

        private async Task<QuestionAnswerResponseModel> Create(string question, string label, string languageCode)
        {
            QuestionAnswerUpdateResquestModel model = new QuestionAnswerUpdateResquestModel { Question = question, Answer = "A: " + question, Labels = new List<string> { label }, LanguageCode = languageCode };
            return (await _client.CreateFAQ(_app, model)).Data;
        }

        [Fact]
        public async Task Create_GivesANewEntryThatFindReturns()
        {
            QuestionAnswerResponseModel created = await Create("Q1", "account", "en");

            QuestionAnswerResponseModel found = (await _client.FindFAQ(_app, created.Id)).Data;
            Assert.Equal(("Q1", "A: Q1", "account", "en"), (found.Question, found.Answer, found.Labels.Single(), found.LanguageCode));
            // The same entry id under another application must not be found, and the client then
            // gives null.
            Assert.Null(await _client.FindFAQ(Guid.NewGuid(), created.Id));
        }

        [Fact]
        public async Task GetFAQs_FiltersByAnyLabelAndLanguageAndPages()
        {
            await Create("Q1", "account", "en");
            await Create("Q2", "billing & plans", "de");
            await Create("Q3", "privacy", "en");

            // Any one matching label is enough: account matches Q1 and privacy matches Q3, in
            // creation order.
            Assert.Equal(new[] { "Q1", "Q3" }, (await _client.GetFAQs(_app, new List<string> { "account", "privacy" }, null)).Data.Select(f => f.Question));
            Assert.Equal(new[] { "Q2" }, (await _client.GetFAQs(_app, null, "de")).Data.Select(f => f.Question));
            // A label with spaces and an ampersand must reach the service intact to match Q2.
            Assert.Equal(new[] { "Q2" }, (await _client.GetFAQs(_app, new List<string> { "billing & plans" }, null)).Data.Select(f => f.Question));
            // Page 2 of size 2 over three entries skips two and leaves only Q3.
            Assert.Equal(new[] { "Q3" }, (await _client.GetFAQs(_app, null, null, 2, 2)).Data.Select(f => f.Question));
        }

        [Fact]
        public async Task OverlappingCalls_EachSendTheirOwnApplication()
        {
            await Create("Q1", "account", "en");
            // Built outside the container with empty configuration, so every application uses
            // these settings and no credentials.
            ExposedFAQsServiceClient client = new ExposedFAQsServiceClient(new ConfigurationBuilder().Build(), new FAQServiceSettings { ServiceBaseUrl = _url });
            Task other = null;
            // When headers for _app are built, a call for another application starts on the same
            // instance and this thread sleeps 500 ms, so the two calls overlap; the assertion
            // below holds only if the first request still carried _app.
            client.HeadersBuilt = id => { if (id == _app) { other = Task.Run(() => client.FindFAQ(Guid.NewGuid(), _app)); Thread.Sleep(500); } };

            Assert.Equal("Q1", (await client.GetFAQs(_app, null, null)).Data.Single().Question);
            // Awaiting the background call surfaces any exception it threw.
            await other;
        }

        [Fact]
        public async Task UpdateFAQ_ReplacesAllFields()
        {
            QuestionAnswerResponseModel created = await Create("Q1", "account", "en");

            QuestionAnswerUpdateResquestModel model = new QuestionAnswerUpdateResquestModel { Question = "Q2", Answer = "A2", Labels = new List<string> { "billing" }, LanguageCode = "de" };
            await _client.UpdateFAQ(_app, created.Id, model);

            QuestionAnswerResponseModel found = (await _client.FindFAQ(_app, created.Id)).Data;
            Assert.Equal(("Q2", "A2", "billing", "de"), (found.Question, found.Answer, found.Labels.Single(), found.LanguageCode));
        }

        [Fact]
        public async Task UpdatePatchBank_SetsOnlyWhatItCarries()
        {
            QuestionAnswerResponseModel created = await Create("Q1", "account", "en");

            // Only Answer is set, so the reply must keep the question, label and language from
            // Create.
            QuestionAnswerResponseModel patched = (await _client.UpdatePatchBank(_app, created.Id, new QuestionAnswerPatchUpdateResquestModel { Answer = "A2" })).Data;

            Assert.Equal(("Q1", "A2", "account", "en"), (patched.Question, patched.Answer, patched.Labels.Single(), patched.LanguageCode));
        }

        [Fact]
        public async Task DeleteFAQ_ReturnsTheEntryThenItIsGone()
        {
            QuestionAnswerResponseModel created = await Create("Q1", "account", "en");

            Assert.Equal(created.Id, (await _client.DeleteFAQ(_app, created.Id)).Data.Id);
            Assert.Null(await _client.FindFAQ(_app, created.Id));
            // A second delete of the same id finds nothing and gives null.
            Assert.Null(await _client.DeleteFAQ(_app, created.Id));
        }
    }
}
