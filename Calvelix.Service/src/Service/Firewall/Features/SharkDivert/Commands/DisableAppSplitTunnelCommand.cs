using MediatR;

namespace Calvelix.Service.Firewall.Features.SharkDivert.Commands
{
    /// <summary>
    ///     A wrapper command to disable the ability to stream to only selected applications during a VPN connection.
    /// </summary>
    public record DisableAppSplitTunnelCommand : IRequest;
}
