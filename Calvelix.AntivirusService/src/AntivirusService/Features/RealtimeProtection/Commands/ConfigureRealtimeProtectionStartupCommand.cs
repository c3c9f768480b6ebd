/*
 * MediatR request with no response value, carrying a required flag for whether realtime protection
 * starts on startup.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands
{
    public record ConfigureRealtimeProtectionStartupCommand : IRequest
    {
        public required bool ShouldStartRealtimeProtectionOnStartup { get; init; }
    }
}
