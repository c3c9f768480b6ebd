/*
 * MediatR request with no parameters that returns no value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Commands;

public record TurnOnAllProtectionsCommand : IRequest;
