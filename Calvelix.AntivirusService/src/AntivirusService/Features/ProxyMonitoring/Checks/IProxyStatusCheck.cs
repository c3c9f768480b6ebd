using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Clients;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;

/// <summary>
/// Contract of ProxyConfigurationCheck, as its callers use it.
/// </summary>
public interface IProxyStatusCheck
{
    Task<ProxyStatus> GetProxyStatus();
}
