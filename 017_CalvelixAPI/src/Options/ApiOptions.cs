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
}
