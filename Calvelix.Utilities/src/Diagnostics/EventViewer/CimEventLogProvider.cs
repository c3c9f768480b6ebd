/*
 * Fetches Windows event log records through CIM. A WQL query on root\cimv2 keeps the Error,
 * Critical and Warning types, and each returned instance's properties become a name-to-value
 * dictionary wrapped in an EventLogEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Utilities.Cim;

namespace Calvelix.Utilities.Diagnostics.EventViewer;

public class CimEventLogProvider : IEventLogProvider
{
    public EventLogEntry[] GetEventLogs(int count)
    {
        const string filter =
            "SELECT * FROM Win32_NTLogEvent" +
            " WHERE (Type = 'Error' OR Type = 'Critical' OR Type = 'Warning')";

        return CimInstanceProvider
            .QueryCimInstances(@"root\cimv2", filter, count)
            .Map(v => v.Select(ToEventLog).ToArray())
            .GetValueOrDefault(Array.Empty<EventLogEntry>());
    }

    private static EventLogEntry ToEventLog(Microsoft.Management.Infrastructure.CimInstance cimInstance)
    {
        var values = cimInstance.CimInstanceProperties.ToDictionary(v => v.Name, v => v.Value);
        return new EventLogEntry(values);
    }
}
