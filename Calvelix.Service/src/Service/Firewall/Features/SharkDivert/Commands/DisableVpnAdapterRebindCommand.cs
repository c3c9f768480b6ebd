using MediatR;

namespace Calvelix.Service.Firewall.Features.SharkDivert.Commands
{
    /// <summary>
    ///     Represents a command to disable the virtual private network adapter rebinding feature.
    /// </summary>
    public record DisableVpnAdapterRebindCommand : IRequest;
}
