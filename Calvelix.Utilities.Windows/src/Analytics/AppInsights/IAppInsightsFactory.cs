/*
 * Contract for creating a configured Application Insights TelemetryClient, implemented by
 * AppInsightsFactory.
 */
using Microsoft.ApplicationInsights;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights
{
    public interface IAppInsightsFactory
    {
        TelemetryClient CreateTelemetryClient();
    }
}
