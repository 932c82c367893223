using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALNONIX.Api.Members.Contracts;
using GALNONIX.Mobile.Shared.Models;
using GALNONIX.Mobile.Shared.Services;

namespace GALNONIX.Mobile.TorbeMex.Services
{
    /// <summary>
    /// Conversations live in a static dictionary, so they are shared by every instance for the life
    /// of the process. Each access locks on that dictionary.
    /// </summary>
    public class QuestionServiceMock : IQuestionService
    {
        /// <summary>
        /// Each message's author id tells member messages apart from replies.
        /// </summary>
        private const int MemberUserId = 1001;
        private const int CustomerServiceUserId = 2001;

        // the conversations asked during this run, by question id
        private static readonly Dictionary<int, List<QuestionMessage>> questions = new Dictionary<int, List<QuestionMessage>>
        {
            {
                1, new List<QuestionMessage>
                {
                    new QuestionMessage { Id = 11, UserId = MemberUserId, UserName = "Matthew Williams", Category = "Claims", Department = "Customer Service", Team = "Claims", Date = DateTime.Today.AddDays(-3), Message = "Why was my last claim denied?", IsRead = true },
                    new QuestionMessage { Id = 12, UserId = CustomerServiceUserId, UserName = "Customer Service", Category = "Claims", Department = "Customer Service", Team = "Claims", Date = DateTime.Today.AddDays(-2), Message = "The provider sent the claim without a referral. We asked them to send it again with the referral.", IsRead = false }
                }
            },
            {
                2, new List<QuestionMessage>
                {
                    new QuestionMessage { Id = 21, UserId = MemberUserId, UserName = "Matthew Williams", Category = "Benefits", Department = "Customer Service", Team = "Benefits", Date = DateTime.Today.AddDays(-10), Message = "Is my flu shot covered?", IsRead = true },
                    new QuestionMessage { Id = 22, UserId = CustomerServiceUserId, UserName = "Customer Service", Category = "Benefits", Department = "Customer Service", Team = "Benefits", Date = DateTime.Today.AddDays(-9), Message = "Yes, your flu shot is covered in full at an in-network provider.", IsRead = true, IsResolved = true }
                }
            }
        };

        public virtual async Task<Errorable<object>> SubmitQuestionAsync(string accessToken, string memberNumber, string questionMember, string category, string phoneNumber, string question)
        {
            lock (questions)
            {
                // New ids continue after the highest key, so with the seeded 1 and 2 the first new
                // question is 3. Nothing removes entries, so Max always has keys to read.
                var id = questions.Keys.Max() + 1;
                // Every conversation starts with exactly one message, so First and Last on its
                // list never fail.
                questions[id] = new List<QuestionMessage>
                {
                    new QuestionMessage { Id = NextMessageId(), UserId = MemberUserId, UserName = questionMember, Category = category, Department = "Customer Service", Team = category, Date = DateTime.Now, Message = question, IsRead = true }
                };
            }

            return await MockHelpers.MockTask(new Errorable<object>(new object()), new Errorable<object>(new object()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        public virtual async Task<Errorable<List<QuestionSummary>>> GetQuestions(string accessToken, string memberNumber, int pageNumber, int pageSize)
        {
            List<QuestionSummary> summaries;
            lock (questions)
            {
                // Newest last message first. pageNumber is 1-based: page 2 of size 10 skips 10. A
                // page past the end gives an empty list.
                summaries = questions
                    .Select(q => new { Id = q.Key, First = q.Value.First(), Last = q.Value.Last() })
                    .OrderByDescending(q => q.Last.Date)
                    .Skip((pageNumber - 1) * pageSize)
                    .Take(pageSize)
                    .Select(q => new QuestionSummary
                    {
                        Id = q.Id,
                        UserId = q.First.UserId,
                        UserName = q.First.UserName,
                        Category = q.First.Category,
                        Department = q.First.Department,
                        Team = q.First.Team,
                        LastMessageDate = q.Last.Date,
                        Message = q.Last.Message,
                        IsRead = q.Last.IsRead
                    })
                    .ToList();
            }

            return await MockHelpers.MockTask(new Errorable<List<QuestionSummary>>(summaries), new Errorable<List<QuestionSummary>>(new List<QuestionSummary>()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        public virtual async Task<Errorable<List<QuestionMessage>>> GetQuestion(string accessToken, string memberNumber, int id, bool useCache = false)
        {
            List<QuestionMessage> messages;
            lock (questions)
            {
                // The copy keeps later AddMessage calls from changing the caller's list. The
                // message objects themselves are still shared.
                messages = questions.TryGetValue(id, out var question) ? question.ToList() : null;
            }

            if (messages == null)
            {
                // An unknown id returns its own error directly and skips the mock delay and
                // failure path.
                return new Errorable<List<QuestionMessage>>(new List<QuestionMessage>()) { UserFriendlyError = $"Question {id} was not found." };
            }

            return await MockHelpers.MockTask(new Errorable<List<QuestionMessage>>(messages), new Errorable<List<QuestionMessage>>(new List<QuestionMessage>()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        public virtual Task<Errorable<EmptyResponse>> MarkMessageAsRead(string accessToken, string memberNumber, int messageId)
        {
            lock (questions)
            {
                // Message ids are unique, so at most one message matches. An unknown id changes
                // nothing and still reports success.
                foreach (var message in questions.Values.SelectMany(q => q).Where(m => m.Id == messageId))
                {
                    message.IsRead = true;
                }
            }

            return MockHelpers.MockEmptyResponse();
        }

        public virtual async Task<Errorable<object>> AddMessage(string accessToken, string memberNumber, int questionId, string message)
        {
            lock (questions)
            {
                // An unknown questionId is ignored, yet the call still goes through MockTask and
                // can report success.
                if (questions.TryGetValue(questionId, out var question))
                {
                    var first = question.First();
                    // Copies the category and team from the opening message. Replies added here
                    // are always authored by the member.
                    question.Add(new QuestionMessage { Id = NextMessageId(), UserId = MemberUserId, UserName = first.UserName, Category = first.Category, Department = first.Department, Team = first.Team, Date = DateTime.Now, Message = message, IsRead = true });
                }
            }

            return await MockHelpers.MockTask(new Errorable<object>(new object()), new Errorable<object>(new object()) { UserFriendlyError = "There was a mock service error. Please try again." });
        }

        // message ids are unique across all conversations: marking one read marks no other
        private static int NextMessageId() => questions.Values.SelectMany(q => q).Max(m => m.Id) + 1;
    }
}
