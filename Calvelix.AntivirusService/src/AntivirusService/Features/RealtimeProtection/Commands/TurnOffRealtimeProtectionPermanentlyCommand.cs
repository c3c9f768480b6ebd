/*
 * Field-less MediatR request with no response value; sending it is the whole instruction.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record TurnOffRealtimeProtectionPermanentlyCommand : IRequest;
}
