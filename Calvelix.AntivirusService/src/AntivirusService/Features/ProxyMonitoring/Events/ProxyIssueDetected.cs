/*
 * Immutable IEvent record whose single required init-only property, IssueType, must be set when
 * the event is created.
 */
using Calvelix.AntivirusService.Features.ProxyMonitoring.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Events;

public record ProxyIssueDetected : IEvent
{
    /// <summary>
    /// Detected issue type
    /// </summary>
    public required ProxyIssueType IssueType { get; init; }
}
