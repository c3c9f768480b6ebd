/*
 * Writes an information entry to the Windows event log announcing that the service has started.
 * The service name serves as both the source and the message prefix, and the event path and id
 * come from AntivirusServiceStartEventDetails. The EventLog is disposed after the write.
 */
using System.Diagnostics;
using Calvelix.AntivirusService.Contracts.Common;
using Calvelix.AntivirusService.HostingEnvironment.Options;

namespace Calvelix.AntivirusService.HostingEnvironment.Notifiers;

public class EventLogNotifier : IEventLogNotifier
{
    private readonly ServiceOptions _serviceOptions;

    public EventLogNotifier(ServiceOptions serviceOptions)
    {
        _serviceOptions = serviceOptions;
    }

    public void NotifyServiceStarted()
    {
        using var eventLog = new EventLog(AntivirusServiceStartEventDetails.EventPath);
        eventLog.Source = _serviceOptions.ServiceName;
        eventLog.WriteEntry(_serviceOptions.ServiceName + " started", EventLogEntryType.Information, AntivirusServiceStartEventDetails.EventId);
    }
}
