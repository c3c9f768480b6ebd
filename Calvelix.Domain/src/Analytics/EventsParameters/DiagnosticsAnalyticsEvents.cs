/*
 * Label strings for diagnostics collection and sending outcomes, each equal to its constant's name
 * through nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters;

public static class DiagnosticsAnalyticsEvents
{
    public static class Labels
    {
        public const string CollectDiagnosticsFailure = nameof(CollectDiagnosticsFailure);
        public const string VpnConnectionProblemDiagnosticsSend = nameof(VpnConnectionProblemDiagnosticsSend);
        public const string SendingDiagnosticsFailed = nameof(SendingDiagnosticsFailed);
    }
}
