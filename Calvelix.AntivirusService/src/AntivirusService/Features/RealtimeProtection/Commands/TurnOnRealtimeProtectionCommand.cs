/*
 * Field-less MediatR request whose handler must return a CommandResult to the sender.
 */
using MediatR;
using Calvelix.Utilities.Common.Commands.Results;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record TurnOnRealtimeProtectionCommand : IRequest<CommandResult>;
}
