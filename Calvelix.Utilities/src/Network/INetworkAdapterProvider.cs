/*
 * Declares checks for the Calvelix WireGuard adapter: an up flag, a state lookup, and a search by
 * a chosen check method. The search reports its outcome as a Result. The async state query takes a
 * caller-supplied fallback state and an optional cancellation token.
 */
using FluentResults;
using Calvelix.Utilities.Network.Adapters;

namespace Calvelix.Utilities.Network;

public interface INetworkAdapterProvider
{
    bool IsCalvelixWireguardAdapterUp();

    public NetworkAdapterState TryToGetCalvelixWireguardAdapterState();

    Result TryToFindCalvelixWireGuardAdapter(NetworkAdapterCheckMethod checkMethod);

    Task<NetworkAdapterState> GetWireguardAdapterStateAsyncEx(NetworkAdapterState ifAbsentReturn, CancellationToken cancellationToken = default);
}
