/*
 * Builds a text report from the system event logs through WMI, limited to entries from the last
 * day that carry one event code. Each matching Win32_NTLogEvent record becomes a block of "name:
 * value" lines, one for each property in a fixed list, followed by a blank line. A failure while
 * querying appends a notice line instead of throwing, so the caller always gets a string that
 * starts with the header.
 */
using System.Collections.Generic;
using System.Management;
using System.Text;
using NLog;

namespace BrivaRia.Managers.Diagnostics
{
    public class EventLogsManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly List<string> _logsNames = new List<string>
        {
            "SourceName",
            "LogFile",
            "TimeGenerated",
            "EventType",
            "EventTypeName",
            "Message"
        };

        public string GetEventLogs()
        {
            Logger.Info("Collecting event logs");

            var eventLogs = new StringBuilder("Event Logs\n");

            // WMI compares TimeGenerated as a DMTF datetime string, so the cutoff of now minus one
            // day is converted to that format before it is put into the query text.
            var currentData = ManagementDateTimeConverter.ToDmtfDateTime(System.DateTime.Now.AddDays(-1));
            var query = "Select * From Win32_NTLogEvent Where TimeGenerated >= '"
                + currentData
                + "' AND EventCode = '455'";

            try
            {
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    foreach (var queryObj in searcher.Get())
                    {
                        foreach (var name in _logsNames)
                        {
                            eventLogs.Append(name);
                            eventLogs.Append(": ");
                            // A null property prints as an empty value, because the
                            // null-conditional gives null and AppendLine(null) writes only the
                            // line break.
                            eventLogs.AppendLine(queryObj[name]?.ToString());
                        }

                        eventLogs.AppendLine();
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e, "Could not collect event logs");
                eventLogs.AppendLine("Unable to collect event logs");
            }

            return eventLogs.ToString();
        }
    }
}
