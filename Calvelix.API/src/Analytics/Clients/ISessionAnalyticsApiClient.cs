using FluentResults;
using Calvelix.API.Analytics.Models;

namespace Calvelix.API.Analytics.Clients;

public interface ISessionAnalyticsApiClient
{
    /// <summary>
    /// Uploads one session record; a failure status comes back as a failed result.
    /// </summary>
    Task<Result> SendAnalytics(SessionAnalytics analytics, CancellationToken cancellationToken = default);
}
