/*
 * Required, init-only DNS filter settings: the DoH server endpoint and name, cache lifetimes for
 * unused and blocked entries, and timeouts for DoH and plain DNS requests.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Options;

public record DnsFilterOptions
{
    /// <summary>
    /// The part before the colon is the same string as WebContentBlockerOptionsName, so this
    /// section sits inside that parent section.
    /// </summary>
    public static string SectionName => "webContentBlockerOptions:dnsFilterOptions";

    public required UrlEndpoint DohServerEndpoint { get; init; }

    public required string DohServerName { get; init; }

    public required TimeSpan DohServerUnusedEntryCacheTtl { get; init; }

    public required TimeSpan DohServerBlockedEntryCacheTtl { get; init; }

    public required TimeSpan DohRequestTimeout { get; init; }

    public required TimeSpan DnsRequestTimeout { get; init; }
}
