/*
 * Plain settings for token HTTP retries, timeouts and early refresh; each property name states its
 * unit.
 */
namespace Calvelix.Domain.Settings;

public class RefreshTokenSettings
{
    public int TokenHttpClientRetryCount { get; set; }
    public int TokenHttpClientTimeoutBetweenRetriesInMilliseconds { get; set; }
    public int TokenHttpClientTimeoutInSeconds { get; set; }
    public int RefreshTokenInAdvancePeriodInMinutes { get; set; }
}
