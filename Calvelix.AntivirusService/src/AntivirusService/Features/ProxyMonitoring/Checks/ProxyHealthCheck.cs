/*
 * Checks internet availability first, then asks the proxy health-check client. It returns Unknown
 * when offline, Connected when the proxy is healthy, and ProxyMisconfiguration otherwise.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.InternetAvailability.Checkers;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using Calvelix.API.Clients;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;

public class ProxyHealthCheck : IProxyStatusCheck
{
	private readonly IAntivirusProxyHealthCheckClient _proxyHealthCheckClient;
	private readonly IInternetAvailabilityChecker _internetAvailabilityChecker;
	private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

	public ProxyHealthCheck(
		IAntivirusProxyHealthCheckClient proxyHealthCheckClient,
		IInternetAvailabilityChecker internetAvailabilityChecker)
	{
		_proxyHealthCheckClient = proxyHealthCheckClient;
		_internetAvailabilityChecker = internetAvailabilityChecker;
	}

	public async Task<ProxyStatus> GetProxyStatus()
	{
		var isInternetAvailable = await _internetAvailabilityChecker.IsInternetAvailable();
		if (!isInternetAvailable)
		{
			// We should skip proxy check if internet is not available. This way we can avoid false positives.
			_logger.Warn("Skipping proxy check because internet is not available");

			// CompositeProxyStatusCheck skips Unknown and moves on to the next check, so being
			// offline is never reported as a proxy issue.
			return ProxyStatus.Unknown;
		}

		var isProxyHealthy = await _proxyHealthCheckClient.IsProxyHealthy();
		// An unhealthy proxy is always reported as ProxyMisconfiguration, never as another status.
		return isProxyHealthy ? ProxyStatus.Connected : ProxyStatus.ProxyMisconfiguration;
	}
}
