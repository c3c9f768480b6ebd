/*
 * A MediatR request that carries no data and returns no response value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Setup.Commands
{
    public record DownloadEngineInstallerCommand : IRequest;
}
