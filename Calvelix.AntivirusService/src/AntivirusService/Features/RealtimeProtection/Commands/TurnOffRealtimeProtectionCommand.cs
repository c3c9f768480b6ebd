/*
 * MediatR request with no fields and no response; the type alone is the message.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record TurnOffRealtimeProtectionCommand : IRequest;
}
