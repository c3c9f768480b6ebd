namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Models;

/// <summary>
/// Result of a proxy check; Unknown means the check could not tell, for example without internet.
/// </summary>
public enum ProxyStatus
{
    Unknown,
    Connected,
    ProxyMisconfiguration,
    UnstableConnection
}
