/*
 * Sends a member's questions and messages to the members API and reads them back, by building URLs
 * and passing them to a single RestService. The constructor resolves the app configuration through
 * Xamarin's DependencyService and points that RestService at its ApiUri. Each method stores the
 * caller's access token on the shared RestService before it sends its request. Free-text values
 * travel only in the query string, escaped, and no method sends a body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;
using Xamarin.Forms;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public class QuestionService : IQuestionService
    {
        private readonly IAppConfig appConfig;
        private readonly RestService restService;

        public QuestionService()
        {
            appConfig = DependencyService.Get<IAppConfig>();
            this.restService = new RestService(this.appConfig.ApiUri);
        }

        public virtual async Task<Errorable<object>> SubmitQuestionAsync(string accessToken, string memberNumber, string questionMember, string category, string phoneNumber, string question)
        {
            this.restService.AccessToken = accessToken;
            // Uri.EscapeDataString throws on null, so each null value is sent as an empty string,
            // and text such as "a&b" becomes "a%26b" so it cannot split the query.
            return await this.restService.PostAsync<object>($"members/{memberNumber}/Question?questionMember={Uri.EscapeDataString(questionMember ?? string.Empty)}&category={Uri.EscapeDataString(category ?? string.Empty)}&phoneNumber={Uri.EscapeDataString(phoneNumber ?? string.Empty)}&question={Uri.EscapeDataString(question ?? string.Empty)}");
        }

        public virtual async Task<Errorable<List<QuestionSummary>>> GetQuestions(string accessToken, string memberNumber, int pageNumber, int pageSize)
        {
            this.restService.AccessToken = accessToken;
            // Passes false in the same argument position where GetQuestion passes its useCache
            // flag.
            return await this.restService.GetAsync<List<QuestionSummary>>($"members/{memberNumber}/GetQuestions?pageNumber={pageNumber}&pageSize={pageSize}", false);
        }

        public virtual async Task<Errorable<List<QuestionMessage>>> GetQuestion(string accessToken, string memberNumber, int id, bool useCache = false)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.GetAsync<List<QuestionMessage>>($"members/{memberNumber}/GetQuestion?id={id}", useCache);
        }

        public virtual async Task<Errorable<EmptyResponse>> MarkMessageAsRead(string accessToken, string memberNumber, int messageId)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.PostAsync<EmptyResponse>($"members/{memberNumber}/MarkQuestionMessageAsRead?messageId={messageId}");
        }

        public virtual async Task<Errorable<object>> AddMessage(string accessToken, string memberNumber, int questionId, string message)
        {
            this.restService.AccessToken = accessToken;
            return await this.restService.PostAsync<object>($"members/{memberNumber}/AddQuestionMessage?questionId={questionId}&message={Uri.EscapeDataString(message ?? string.Empty)}");
        }
    }
}
