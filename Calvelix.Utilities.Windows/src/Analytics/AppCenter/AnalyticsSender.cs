/*
 * Sends named events and handled exceptions, optionally with string key-value properties, to the
 * App Center Analytics and Crashes services through static forwarding calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public static class AnalyticsSender
    {
        public static void SendEvent(string name)
        {
            // Fully qualified because inside this namespace the name Analytics resolves to the
            // enclosing Calvelix.Utilities.Windows.Analytics namespace, not the App Center class.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name);
        }

        public static void SendEvent(string name, IDictionary<string, string> properties)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
        }

        public static void SendError(Exception exception)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
        }

        public static void SendError(Exception exception, IDictionary<string, string> properties)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception, properties);
        }
    }
}
