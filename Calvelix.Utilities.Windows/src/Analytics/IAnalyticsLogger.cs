/*
 * Backend-neutral contract for sending named events and exceptions, each optionally with string
 * properties, plus a Flush. AppCenterAnalyticsLogger and AppInsightsAnalyticsLogger implement it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics
{
    public interface IAnalyticsLogger
    {
        void Event(string eventName);
        void Event(string eventName, IDictionary<string, string> properties);
        void Error(Exception exception);
        void Error(Exception exception, IDictionary<string, string> properties);
        Task Flush();
    }
}
