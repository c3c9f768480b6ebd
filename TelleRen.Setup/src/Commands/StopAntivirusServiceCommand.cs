/*
 * Parameterless MediatR request that CommandExecutor sends for --stop-antivirus-service.
 */
using MediatR;

namespace TelleRen.Setup.Commands
{
    public record StopAntivirusServiceCommand : IRequest;
}
