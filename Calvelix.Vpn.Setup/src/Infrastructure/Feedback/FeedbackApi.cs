/*
 * Adapts the feedback HTTP client to the domain interface. Fetched records are mapped into
 * feedback entries, and rejecting, sending or postponing a feedback item is passed straight
 * through to the client. Each of the three write calls catches exceptions that pass the
 * API-exception filter and logs a warning, so such a failure never reaches the caller; any other
 * exception still propagates. Fetching has no guard, so its failures propagate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.Domain.Feedback;

namespace Calvelix.Infrastructure.Feedback
{
    public class FeedbackApi : IFeedbackApi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IFeedbackClient _feedbackClient;

        public FeedbackApi(IFeedbackClient feedbackClient)
        {
            _feedbackClient = feedbackClient;
        }

        public async Task<List<FeedbackEntry>> GetFeedbacks(string language, CancellationToken cancellationToken)
        {
            var feedbacks = await _feedbackClient.GetFeedbacks(language, cancellationToken);
            // ConvertAll builds a new list with one mapped entry for each fetched record, in the
            // same order.
            return feedbacks.ConvertAll(Map);
        }

        public async Task SendNegativeFeedback(Guid id, 
                                        string rating,
                                        int? reasonId, 
                                        string answer, 
                                        bool isSuppressed,
                                        CancellationToken cancellationToken)
        {
            try
            {
                await _feedbackClient.RejectFeedback(id, rating, reasonId, answer, isSuppressed, cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                // The warning is the only trace of the failure; the method still completes
                // normally.
                Logger.Warn(e, "Failed to send feedback.");
            }
        }

        public async Task SendPositiveFeedback(Guid id,
                                        string rating,
                                        int delayInDays,
                                        string question,
                                        string answer,
                                        bool isSuppressed,
                                        CancellationToken cancellationToken)
        {
            try
            {
                // Unlike the negative path, this also sends the delay in days and the question
                // text with the answer.
                await _feedbackClient.SendFeedback(id, rating, delayInDays, question, answer, isSuppressed, cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                Logger.Warn(e, "Failed to send feedback.");
            }
        }

        /// <summary>
        /// Only the id is sent; a failure is logged, not rethrown.
        /// </summary>
        public async Task PostponeFeedback(Guid id, CancellationToken cancellationToken)
        {
            try
            {
                await _feedbackClient.PostponeFeedback(id, cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                Logger.Warn(e, "Failed to postpone feedback.");
            }
        }

        /// <summary>
        /// Flattens the nested API model: the question's slug becomes the entry's question text,
        /// and the segment's delay becomes its delay in days.
        /// </summary>
        private static FeedbackEntry Map(Feedback apiModel) => 
            new FeedbackEntry(apiModel.Id, apiModel.Question.Slug, apiModel.Segment.Delay, apiModel.PosponedUntil);
    }
}
