using System.Collections.Generic;

namespace Calvelix.Utilities.Diagnostics.EventViewer;

/// <summary>
///     A system event entry log item.
///     Quote from https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.eventlog.entries#remarks:
///     The local computer's event logs contain the following types of events; Information,
///     Warning, Error, SuccessAudit, and FailureAudit.
///     On certain newer versions of Windows, the available types are; LogAlways, Critical,
///     Verbose, and CrashDump.
/// </summary>
public class EventLogEntry
{
    /// <summary>
    /// Keys are the Win32_NTLogEvent property names exactly as returned by CIM; values may be null.
    /// </summary>
    private readonly IReadOnlyDictionary<string, object> _values;

    public EventLogEntry(IReadOnlyDictionary<string, object> values)
    {
        _values = values;
    }

    /// <summary>
    /// Exposes the stored dictionary itself, so callers see every property the query selected.
    /// </summary>
    public IEnumerable<KeyValuePair<string, object>> GetValues()
    {
        return _values;
    }
}
