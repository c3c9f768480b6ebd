/*
 * Wraps the feedback client for question-based feedback. It fetches entries and maps them to
 * domain FeedbackEntry objects, and it sends, rejects or postpones an entry by id. Send and reject
 * attach the device id as the client id, while postpone passes only the entry id. The three write
 * methods log API exceptions as warnings and swallow them; other exceptions, and any failure in
 * GetFeedbacks, reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Feedback;
using Calvelix.Infrastructure.DeviceInfo.Provider;

namespace Calvelix.Infrastructure.Feedback
{
    public class FeedbackApi : IFeedbackApi
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IFeedbackClient _feedbackClient;
        private readonly IDeviceInfoProvider _deviceInfoProvider;

        public FeedbackApi(IFeedbackClient feedbackClient, IDeviceInfoProvider deviceInfoProvider)
        {
            _feedbackClient = feedbackClient;
            _deviceInfoProvider = deviceInfoProvider;
        }

        public async Task<List<FeedbackEntry>> GetFeedbacks(string language, CancellationToken cancellationToken)
        {
            var feedbacks = await _feedbackClient.GetFeedbacks(language, cancellationToken);
            // Each client item maps to one FeedbackEntry, keeping the client's order.
            return feedbacks.Select(Map).ToList();
        }

        public async Task SendFeedback(Guid feedbackId, string language, int satisfaction, string answer,
            bool allowContact, CancellationToken cancellationToken)
        {
            try
            {
                // The device id lookup sits inside the try, so its exceptions pass through the
                // same filter as the client call.
                var clientId = await _deviceInfoProvider.GetDeviceId();
                await _feedbackClient.SendFeedback(feedbackId, language, satisfaction, answer, clientId, allowContact,
                    cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                _logger.Warn(e, "Failed to send feedback.");
            }
        }

        /// <summary>
        /// Satisfaction may be null here, unlike in SendFeedback, so a rejection can be sent
        /// without a rating.
        /// </summary>
        public async Task RejectFeedback(Guid feedbackId, string language, int? satisfaction, bool allowContact,
            CancellationToken cancellationToken)
        {
            try
            {
                var clientId = await _deviceInfoProvider.GetDeviceId();
                await _feedbackClient.RejectFeedback(feedbackId, language, satisfaction, clientId, allowContact,
                    cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                _logger.Warn(e, "Failed to reject feedback.");
            }
        }

        /// <summary>
        /// Unlike send and reject, no device id is fetched or sent.
        /// </summary>
        public async Task PostponeFeedback(Guid feedbackId, CancellationToken cancellationToken)
        {
            try
            {
                await _feedbackClient.PostponeFeedback(feedbackId, cancellationToken);
            }
            catch (Exception e) when (e.IsApiException())
            {
                _logger.Warn(e, "Failed to postpone feedback.");
            }
        }

        private static FeedbackEntry Map(API.Models.Feedback feedback)
            => new FeedbackEntry(feedback.Id, feedback.Question.Slug, feedback.Segment.Delay,
                feedback.PosponedUntil);
    }
}
