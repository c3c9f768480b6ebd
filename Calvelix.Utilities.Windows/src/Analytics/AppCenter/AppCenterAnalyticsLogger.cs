/*
 * Sends events and handled exceptions to the App Center SDK's static Analytics and Crashes APIs,
 * passing any property map through as given. Those calls rely on App Center having been started
 * with both services, which AppCenterManager.Initialize does. Flush returns an already completed
 * task without calling the SDK.
 */
using System.Collections.Generic;

using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public class AppCenterAnalyticsLogger : IAnalyticsLogger
    {
        public void Event(string eventName)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName);
        }

        public void Event(string eventName, IDictionary<string, string> properties)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, properties);
        }

        public void Error(Exception exception)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
        }

        public void Error(Exception exception, IDictionary<string, string> properties)
        {
            Microsoft.AppCenter.Crashes.Crashes.TrackError(exception, properties);
        }

        public Task Flush()
        {
            return Task.CompletedTask;
        }
    }
}
