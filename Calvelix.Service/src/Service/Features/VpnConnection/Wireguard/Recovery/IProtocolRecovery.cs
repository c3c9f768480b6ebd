/*
 * A named recovery step whose ConfigureProtocol call can be cancelled.
 */
namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery
{
    public interface IProtocolRecovery
    {
        string Name { get; }

        Task ConfigureProtocol(CancellationToken token = default);
    }
}
