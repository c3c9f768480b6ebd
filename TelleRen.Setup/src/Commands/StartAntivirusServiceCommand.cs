/*
 * Parameterless MediatR request that CommandExecutor sends for --start-antivirus-service.
 */
using MediatR;

namespace TelleRen.Setup.Commands
{
    public record StartAntivirusServiceCommand : IRequest;
}
