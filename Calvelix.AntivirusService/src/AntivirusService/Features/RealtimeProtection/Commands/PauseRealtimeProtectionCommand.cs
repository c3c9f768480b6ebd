/*
 * MediatR request with no response value, carrying the required pause length as a TimeSpan.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record PauseRealtimeProtectionCommand : IRequest
    {
        public required TimeSpan PauseTime { get; init; }
    }
}
