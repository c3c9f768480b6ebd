using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

/// <summary>
/// Carries no new value; it only signals that the startup setting changed.
/// </summary>
public record NetProtectionStartUpConfigurationChanged : IEvent;
