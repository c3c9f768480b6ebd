/*
 * Record reporting one proxy issue; its type must be set on creation.
 */
using Calvelix.AntivirusService.Contracts.ProxyMonitoring.Models;

namespace Calvelix.AntivirusService.Contracts.ProxyMonitoring.Events;

public record ProxyIssueDetected
{
    public required ProxyIssueType IssueType { get; init; }
}
