/*
 * Writes one Information entry saying the service started to the Windows Application event log,
 * using the configured service name as the source and a fixed event ID.
 */
using Calvelix.Service.Constants;
using System.Diagnostics;

namespace Calvelix.Service.HostingEnvironment.Schedulers;

public class VpnEventLogNotifier : IVpnEventLogNotifier
{
	private readonly ServiceOptions _serviceOptions;

	public VpnEventLogNotifier(ServiceOptions serviceOptions)
	{
		_serviceOptions = serviceOptions;
	}

	public void NotifyServiceStarted()
	{
		using var eventLog = new EventLog("Application")
		{
			Source = _serviceOptions.ServiceName,
		};

		eventLog.WriteEntry($"{_serviceOptions.ServiceName} started", EventLogEntryType.Information, 48_232);
	}
}
