/*
 * Reports a realtime protection threat found at a given scan date.
 */
namespace TelleRen.ThreatReporting;

public interface IScanResultReporter
{
    void ReportRealtimeProtectionThreat(DateTime scanDate);
}
