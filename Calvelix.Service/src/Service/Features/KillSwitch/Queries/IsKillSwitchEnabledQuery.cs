using MediatR;

namespace Calvelix.Service.Features.KillSwitch.Queries;

/// <summary>
/// Represents a query which checks if <see cref="KillSwitch"/> is enabled.
/// </summary>
public record IsKillSwitchEnabledQuery : IRequest<bool>;
