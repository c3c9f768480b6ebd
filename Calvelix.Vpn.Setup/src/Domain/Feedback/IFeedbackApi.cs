/*
 * Fetches the list of feedback entries for a given language, with cancellation support.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Feedback
{
    public partial interface IFeedbackApi
    {
        Task<List<FeedbackEntry>> GetFeedbacks(string language, CancellationToken cancellationToken);
    }
}
