using System;
using JetBrains.Annotations;

namespace Calvelix.API.Options;

public record ApiOptions
{
    [UsedImplicitly]
    public const string SectionName = "apiOptions";
    
    /// <summary>
    /// SubscriptionApiClient uses this as each request's timeout.
    /// </summary>
    public required TimeSpan DefaultCancellationTokenDelay { get; init; }
    public required TimeSpan DefaultHttpClientTimeoutDelay { get; init; }
    public required bool IsTestApi { get; init; }

    /// <summary>
    /// The API's base domain (or a full http(s) URL, such as one on this machine); the programs
    /// build the API base address from it with ApiEndpointUrlHelpers.CreateCalvelixRootUrl.
    /// </summary>
    public string BaseDomain { get; init; }
}
