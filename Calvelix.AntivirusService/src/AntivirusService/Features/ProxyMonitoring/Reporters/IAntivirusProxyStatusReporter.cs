using Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Events;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Reporters;

/// <summary>
/// Contract of AntivirusProxyStatusReporter, as its callers use it.
/// </summary>
public interface IAntivirusProxyStatusReporter
{
    Task CheckProxyStatus();
}
