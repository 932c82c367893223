/*
 * Declares member question threads: submitting a question with category and phone, paging question
 * summaries, reading one question's messages, marking a message read and adding a message to a
 * question.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    public interface IQuestionService
    {
        Task<Errorable<object>> SubmitQuestionAsync(string accessToken, string memberNumber, string questionMember, string category, string phoneNumber, string question);

        Task<Errorable<List<QuestionSummary>>> GetQuestions(string accessToken, string memberNumber, int pageNumber, int pageSize);

        /// <summary>
        /// Omitting useCache passes false; it is the only optional parameter in this interface.
        /// </summary>
        Task<Errorable<List<QuestionMessage>>> GetQuestion(string accessToken, string memberNumber, int id, bool useCache = false);

        Task<Errorable<EmptyResponse>> MarkMessageAsRead(string accessToken, string memberNumber, int messageId);

        Task<Errorable<object>> AddMessage(string accessToken, string memberNumber, int questionId, string message);
    }
}
