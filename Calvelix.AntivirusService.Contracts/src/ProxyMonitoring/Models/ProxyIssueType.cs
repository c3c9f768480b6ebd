/*
 * Two kinds of proxy issue, numbered 0 and 1 in declaration order.
 */
namespace Calvelix.AntivirusService.Contracts.ProxyMonitoring.Models;

public enum ProxyIssueType {
    ProxyMisconfiguration,
    UnstableConnection
}
