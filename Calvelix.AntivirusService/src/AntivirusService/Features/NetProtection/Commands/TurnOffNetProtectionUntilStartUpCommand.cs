/*
 * Data-free MediatR request; sending it yields no result value to the caller.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record TurnOffNetProtectionUntilStartUpCommand : IRequest;
