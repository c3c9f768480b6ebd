/*
 * MediatR request without fields or response; only its type tells handlers what is asked.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record TurnOffRealtimeProtectionUntilStartUpCommand : IRequest;
}
