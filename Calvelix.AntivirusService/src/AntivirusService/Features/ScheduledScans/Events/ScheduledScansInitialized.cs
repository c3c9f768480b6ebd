using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

/// <summary>
/// Carries no data; it only signals that initialization happened.
/// </summary>
public record ScheduledScansInitialized : IEvent;
