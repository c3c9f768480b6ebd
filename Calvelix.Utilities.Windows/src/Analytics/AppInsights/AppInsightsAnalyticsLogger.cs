/*
 * Sends events and exceptions to Application Insights through a TelemetryClient supplied by the
 * caller, such as one from AppInsightsFactory. Global properties already set on that client's
 * context are added to each item by the SDK.
 */
using Microsoft.ApplicationInsights;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights
{
    public class AppInsightsAnalyticsLogger : IAnalyticsLogger
    {
        private readonly TelemetryClient _telemetryClient;

        public AppInsightsAnalyticsLogger(TelemetryClient telemetryClient)
        {
            _telemetryClient = telemetryClient;
        }

        public void Event(string eventName)
        {
            _telemetryClient.TrackEvent(eventName);
        }

        /// <summary>
        /// These properties apply to this call only and sit alongside the client's global
        /// properties.
        /// </summary>
        public void Event(string eventName, IDictionary<string, string> properties)
        {
            _telemetryClient.TrackEvent(eventName, properties);
        }

        public void Error(Exception exception)
        {
            _telemetryClient.TrackException(exception);
        }

        public void Error(Exception exception, IDictionary<string, string> properties)
        {
            _telemetryClient.TrackException(exception, properties);
        }

        /// <summary>
        /// Unlike the App Center logger, this waits for FlushAsync to push buffered telemetry.
        /// Passing CancellationToken.None means the wait cannot be cancelled.
        /// </summary>
        public Task Flush()
        {
            return _telemetryClient.FlushAsync(CancellationToken.None);
        }
    }
}
