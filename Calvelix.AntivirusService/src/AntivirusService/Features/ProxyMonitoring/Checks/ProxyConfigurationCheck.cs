/*
 * Compares the engine's proxy host and port with the installer's proxy URL and reports
 * ProxyMisconfiguration when either differs, otherwise Connected.
 */
using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;

public class ProxyConfigurationCheck : IProxyStatusCheck
{
	private readonly IEngineConfigurationClient _engineConfigurationClient;
	private readonly EppInstallerOptions _installerOptions;

	public ProxyConfigurationCheck(IEngineConfigurationClient engineConfigurationClient, EppInstallerOptions installerOptions)
	{
		_engineConfigurationClient = engineConfigurationClient;
		_installerOptions = installerOptions;
	}

	public async Task<ProxyStatus> GetProxyStatus()
	{
		var engineProxySettings = await _engineConfigurationClient.GetProxySettings();

		var installerProxyUri = new Uri(_installerOptions.ProxyUrl);

		if (engineProxySettings.Server != installerProxyUri.Host || engineProxySettings.Port != installerProxyUri.Port)
		{
			return ProxyStatus.ProxyMisconfiguration;
		}

		return ProxyStatus.Connected;
	}
}
