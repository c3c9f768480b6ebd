/*
 * Runs each check in order and returns the first status that is neither Unknown nor Connected,
 * without running the later checks. It reports Connected when every check gives Unknown or
 * Connected, or when no checks were passed.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;

public class CompositeProxyStatusCheck : IProxyStatusCheck
{
	private readonly IProxyStatusCheck[] _checks;

	public CompositeProxyStatusCheck(params IProxyStatusCheck[] checks)
	{
		_checks = checks;
	}

	public async Task<ProxyStatus> GetProxyStatus()
	{
		foreach (var check in _checks)
		{
			var status = await check.GetProxyStatus();
			if (status != ProxyStatus.Unknown && status != ProxyStatus.Connected)
			{
				return status;
			}
		}

		return ProxyStatus.Connected;
	}
}
