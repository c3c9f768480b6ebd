namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Models;

/// <summary>
/// Each value has a matching ProxyStatus case in MapProxyStatusToIssueType.
/// </summary>
public enum ProxyIssueType
{
    ProxyMisconfiguration,
    UnstableConnection
}
