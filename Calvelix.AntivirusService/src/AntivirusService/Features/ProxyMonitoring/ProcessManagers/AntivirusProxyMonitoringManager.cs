using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Options;
using Calvelix.AntivirusService.Messaging.Scheduling;
using TelleRen.Core.Contracts.EngineConnection;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.ProcessManagers;

/// <summary>
/// Starts and stops the periodic proxy status check so it runs only while the engine is connected
/// and the proxy monitoring feature is enabled.
/// </summary>
public class AntivirusProxyMonitoringManager
	: IHandle<AntivirusEngineConnected>,
		IHandle<AntivirusEngineDisconnected>,
		IHandle<AntivirusFeatureAvailabilityUpdated>
{
	private readonly IFeatureAvailabilityService _featureAvailabilityService;
	private readonly IAntivirusEngineConnector _antivirusEngineConnector;
	private readonly IEventScheduler _proxyStatusCheckEventScheduler;

	public AntivirusProxyMonitoringManager(
		IEventAggregator eventAggregator,
		IFeatureAvailabilityService featureAvailabilityService,
		IAntivirusEngineConnector antivirusEngineConnector,
		IEventSchedulerFactory eventSchedulerFactory,
		ProxyMonitoringOptions options)
	{
		_featureAvailabilityService = featureAvailabilityService;
		_antivirusEngineConnector = antivirusEngineConnector;
		// The scheduler is created once here and only started or stopped afterwards, so every
		// handler drives the same timer.
		_proxyStatusCheckEventScheduler = eventSchedulerFactory.CreateNew<ProxyStatusCheckIntervalPassed>(options.ProxyStatusCheckInterval);

		eventAggregator.Subscribe(this, true);
	}

	public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
	{
		// If engine is running and proxy check is enabled, then proxy events scheduling has to start
		var proxyMonitoringFeatureEnabled = await GetIsProxyMonitoringFeatureEnabled();
		// A disabled feature leaves scheduling off until an availability update enables it while
		// the engine is connected.
		if (proxyMonitoringFeatureEnabled)
		{
			StartEventScheduling();
		}
	}

	public Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
	{
		// Stops regardless of the feature flag, because checks against a disconnected engine have
		// nothing to report on.
		StopEventScheduling();

		return Task.CompletedTask;
	}

	public async Task HandleAsync(AntivirusFeatureAvailabilityUpdated message, CancellationToken cancellationToken)
	{
		// Checked before the feature flag so a flag change while disconnected never starts the
		// timer; the connect handler applies the flag later.
		var engineIsConnected = _antivirusEngineConnector.IsConnected();
		// If engine is not running and user enables the feature, then proxy events scheduling will start when engine starts
		if (!engineIsConnected)
		{
			return;
		}

		// If engine is running and user enables the feature, then proxy events scheduling has to start
		var proxyMonitoringFeatureEnabled = await GetIsProxyMonitoringFeatureEnabled();
		if (proxyMonitoringFeatureEnabled)
		{
			StartEventScheduling();
		}
		// If engine is running and user does not enable the feature, then proxy events scheduling has to stop
		else
		{
			StopEventScheduling();
		}
	}

	private async Task<bool> GetIsProxyMonitoringFeatureEnabled()
	{
		return await _featureAvailabilityService.IsFeatureEnabled("feature_antivirus_proxy_monitoring_windows");
	}

	private void StartEventScheduling()
	{
		_proxyStatusCheckEventScheduler.Start();
	}

	private void StopEventScheduling()
	{
		_proxyStatusCheckEventScheduler.Stop();
	}
}
