/*
 * Declares a formatter that turns a sequence of event log entries into one string.
 */
using System.Collections.Generic;
using Calvelix.Utilities.Diagnostics.EventViewer;

namespace Calvelix.Service.VPN.Wireguard.Formatters;

public interface IEventLogsFormatter
{
	string FormatEventLogs(IEnumerable<EventLogEntry> eventLogs);

}
