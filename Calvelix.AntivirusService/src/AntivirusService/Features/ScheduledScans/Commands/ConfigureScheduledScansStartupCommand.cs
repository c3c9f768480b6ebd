/*
 * MediatR request with no response carrying one startup flag for scheduled scans; the flag is not
 * required, so leaving it unset means false.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands;

public record ConfigureScheduledScansStartupCommand : IRequest
{
    public bool ShouldStartScheduledScansOnStartup { get; init; }
}
