/*
 * Report keys; the realtime statistics constant's value equals its own name.
 */
namespace Calvelix.AntivirusService.Features.RealtimeProtection.Reporting;

public static class ReportNames
{
    public const string RealtimeProtectionStatistics = nameof(RealtimeProtectionStatistics);
}
