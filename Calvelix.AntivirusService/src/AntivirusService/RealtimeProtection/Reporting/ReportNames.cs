/*
 * Report name keys; this value is the identifier text "RealtimeProtectionStatistics".
 */
namespace Calvelix.AntivirusService.RealtimeProtection.Reporting
{
    public static class ReportNames
    {
        public const string RealtimeProtectionStatistics = nameof(RealtimeProtectionStatistics);
    }
}
