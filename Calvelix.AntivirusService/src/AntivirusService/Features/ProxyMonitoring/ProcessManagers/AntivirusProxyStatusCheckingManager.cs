/*
 * Triggers a proxy status check when the engine reports that it is configured and on every
 * ProxyStatusCheckIntervalPassed tick, with both paths going through CheckProxyStatus. The
 * constructor subscribes the instance to the event aggregator, so creating it is what connects
 * both handlers. The feature flag is read on every trigger, so turning the feature off stops
 * checks without unsubscribing.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Reporters;
using Calvelix.Messaging;
using Calvelix.Utilities.Tasks;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.ProcessManagers;

public class AntivirusProxyStatusCheckingManager
	: IHandle<AntivirusEngineConfigured>,
		IHandle<ProxyStatusCheckIntervalPassed>
{
	private readonly IAntivirusProxyStatusReporter _antivirusProxyStatusReporter;
	private readonly IFeatureAvailabilityService _featureAvailabilityService;
	private readonly ITaskStarter _taskStarter;

	public AntivirusProxyStatusCheckingManager(
		IAntivirusProxyStatusReporter antivirusProxyStatusReporter,
		ITaskStarter taskStarter,
		IFeatureAvailabilityService featureAvailabilityService,
		IEventAggregator eventAggregator)
	{
		_antivirusProxyStatusReporter = antivirusProxyStatusReporter;
		_taskStarter = taskStarter;
		_featureAvailabilityService = featureAvailabilityService;

		eventAggregator.Subscribe(this, true);
	}

	public async Task HandleAsync(AntivirusEngineConfigured message, CancellationToken cancellationToken)
	{
		await CheckProxyStatus();
	}

	public async Task HandleAsync(ProxyStatusCheckIntervalPassed message, CancellationToken cancellationToken)
	{
		await CheckProxyStatus();
	}

	private async Task CheckProxyStatus()
	{
		var isProxyMonitoringFeatureEnabled = await GetIsProxyMonitoringFeatureEnabled();
		if (isProxyMonitoringFeatureEnabled)
		{
			// The reporter call is handed to _taskStarter.Forget instead of being awaited here, so
			// the handler does not wait for the check to finish.
			_taskStarter.Forget(() => _antivirusProxyStatusReporter.CheckProxyStatus());
		}
	}

	private async Task<bool> GetIsProxyMonitoringFeatureEnabled()
	{
		// Uses the same feature key as AntivirusProxyMonitoringManager. If one key changes without
		// the other, interval scheduling and the checks stop agreeing.
		return await _featureAvailabilityService.IsFeatureEnabled("feature_antivirus_proxy_monitoring_windows");
	}
}
