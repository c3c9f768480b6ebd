/*
 * Immutable report entry; both the date and blocked-website count must be set at creation.
 */
namespace TelleRen.Persistence.Contracts.Reporting;

public record NetProtectionStatisticsModel
{
    public required DateTime ReportDate { get; init; }

    public required int TotalMaliciousWebsitesBlocked { get; init; }
}
