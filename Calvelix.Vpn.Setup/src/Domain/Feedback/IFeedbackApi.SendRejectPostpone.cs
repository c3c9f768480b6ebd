/*
 * Declares part of a partial feedback API: fetching entries by language, and sending, rejecting or
 * postponing one entry by Guid. Each call takes a CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Feedback
{
    public partial interface IFeedbackApi
    {
        Task<List<FeedbackEntry>> GetFeedbacks(string language, CancellationToken cancellationToken);
        Task SendFeedback(
            Guid feedbackId,
            string language,
            int satisfaction,
            string answer,
            string client_id,
            bool allowContact,
            CancellationToken cancellationToken);
        /// <summary>
        /// Reject takes a nullable satisfaction, whereas SendFeedback requires an int, so a
        /// rejection can carry no score.
        /// </summary>
        Task RejectFeedback(Guid feedbackId, string language, int? satisfaction, string client_id, bool allowContact, CancellationToken cancellationToken);
        Task PostponeFeedback(Guid feedbackId, CancellationToken cancellationToken);
    }
}
