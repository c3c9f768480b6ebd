/*
 * Data-free MediatR request whose handler hands a CommandResult back to the sender.
 */
using MediatR;
using Calvelix.Utilities.Common.Commands.Results;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record TurnOnNetProtectionCommand : IRequest<CommandResult>;
