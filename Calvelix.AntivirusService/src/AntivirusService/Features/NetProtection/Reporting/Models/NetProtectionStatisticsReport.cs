/*
 * Immutable record holding a blocked-website count and its report date, both of which must be set
 * when the object is created.
 */
namespace Calvelix.AntivirusService.Features.NetProtection.Reporting.Models;

public record NetProtectionStatisticsReport
{
    public required int TotalMaliciousWebsitesBlocked { get; init; }

    public required DateTime ReportDate { get; init; }
}
