/*
 * Turns a sequence of event log entries into one text block. Each entry lists its key/value pairs
 * one per line, a line of stars follows every entry, and the whole text begins with a newline; an
 * empty sequence yields just that newline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Calvelix.Utilities.Diagnostics.EventViewer;

namespace Calvelix.Service.VPN.Wireguard.Formatters
{
    public class EventLogsFormatter : IEventLogsFormatter
    {
        private const string EntrySeparator = "***********************";

        public string FormatEventLogs(IEnumerable<EventLogEntry> eventLogs)
        {
            return eventLogs
                .Select(CreateEntryString)
                .Aggregate(new StringBuilder(Environment.NewLine), (a, b) => a.AppendLine(b).AppendLine(EntrySeparator)).ToString();
        }

        private static string CreateEntryString(EventLogEntry eventLogEntry)
        {
            return eventLogEntry.GetValues()
                .Aggregate(
                    new StringBuilder(),
                    (sb, kvp) => sb.AppendLine(CultureInfo.InvariantCulture, $"{kvp.Key}: {kvp.Value ?? "NULL"}"))
                .ToString();
        }
    }
}
