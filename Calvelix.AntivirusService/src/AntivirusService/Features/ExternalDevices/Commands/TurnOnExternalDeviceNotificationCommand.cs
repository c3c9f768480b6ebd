using MediatR;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Commands;

/// <summary>
/// Counterpart of the turn-off command; the state comes from the type, not a flag.
/// </summary>
public record TurnOnExternalDeviceNotificationCommand : IRequest;
