namespace Calvelix.API.Options;

/// <summary>
/// Contains configuration data for the refresh token policies.
/// </summary>
public record RefreshTokenOptions
{
    /// <summary>
    /// The name of the configuration section that holds the refresh token options.
    /// </summary>
    public const string SectionName = "refreshTokenOptions";

    /// <summary>
    /// Gets the number of retries to be executed when trying to refresh the token.
    /// </summary>
    public required int TokenHttpClientRetryCount { get; init; }

    /// <summary>
    /// Gets the period to be awaited between retries.
    /// </summary>
    public required int TokenHttpClientTimeoutBetweenRetriesInMilliseconds { get; init; }

    /// <summary>
    /// Gets the time limit in seconds to wait for a response after a request is done when refresh token is called.
    /// </summary>
    public required int TokenHttpClientTimeoutInSeconds { get; init; }

    /// <summary>
    /// <para>
    /// Gets the period in minutes to refresh the token in advance.
    /// </para>
    /// <para>
    /// For example, if JWT is valid until 12:00:00 PM and we set the RefreshTokenInAdvancePeriodInMinutes setting to 10 minutes, we will start
    /// refreshing the JWT at 11:50:00 AM.
    /// </para>
    /// </summary>
    public required int RefreshTokenInAdvancePeriodInMinutes { get; init; }
}
