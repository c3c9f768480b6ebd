/*
 * Top-level web content blocker settings: the data sync and health-check intervals, DNS checker
 * addresses, and the nested DNS filter settings.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Options;

public class WebContentBlockerOptions
{
    public const string WebContentBlockerOptionsName = "webContentBlockerOptions";

    public required TimeSpan DataSyncInterval { get; init; }

    public required TimeSpan HealthCheckInterval { get; init; }

    public required DnsFilterOptions DnsFilterOptions { get; init; }

    public required string[] DnsCheckerAddresses { get; init; }
}
