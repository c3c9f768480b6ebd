using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Polly;
using Calvelix.Utilities.Network.Adapters;

namespace Calvelix.Utilities.Network;

public class NetworkInterfaceProvider : INetworkInterfaceProvider
{
    /// <summary>
    /// Retries up to five times on NetworkInformationException.
    /// </summary>
    public Task<NetworkInterface[]> GetAllNetworkInterfacesWithRetries() =>
        Policy.Handle<NetworkInformationException>()
            .RetryAsync(5)
            .ExecuteAsync(() => Task.FromResult(NetworkInterface.GetAllNetworkInterfaces()));

    /// <summary>
    /// No retry here, so a NetworkInformationException reaches the caller.
    /// </summary>
    public NetworkInterface[] GetAllNetworkInterfaces() => NetworkInterface.GetAllNetworkInterfaces();

    public Result<NetworkInterface> GetNetworkInterfaceById(Guid id)
    {
        // Adapters whose Id is not a GUID are skipped rather than failing the lookup. The first
        // match wins.
        var networkInterface = GetAllNetworkInterfaces()
            .FirstOrDefault(a => Guid.TryParse(a.Id, out var interfaceId) && interfaceId == id);

        return networkInterface is null
            ? Result.Fail($"No network interface with id {id}")
            : Result.Ok(networkInterface);
    }
}

/// <summary>
/// Finds the Calvelix WireGuard adapter by its name.
/// </summary>
public class NetworkAdapterProvider : INetworkAdapterProvider
{
    /// <summary>
    /// Compared with the adapter's Name, ignoring case. The adapter is found by this name alone.
    /// </summary>
    public const string CalvelixWireguardAdapterName = "CalvelixWireGuard";

    private readonly INetworkInterfaceProvider _networkInterfaceProvider;

    public NetworkAdapterProvider(INetworkInterfaceProvider networkInterfaceProvider)
    {
        _networkInterfaceProvider = networkInterfaceProvider;
    }

    /// <summary>
    /// Only Up counts. EmptyId, Testing, Dormant and the other states all give false.
    /// </summary>
    public bool IsCalvelixWireguardAdapterUp() => TryToGetCalvelixWireguardAdapterState() == NetworkAdapterState.Up;

    public NetworkAdapterState TryToGetCalvelixWireguardAdapterState()
    {
        // The interface list is read again on every call. If two adapters share the name, the
        // first one is used.
        var adapter = _networkInterfaceProvider.GetAllNetworkInterfaces()
            .FirstOrDefault(a => a.Name.Equals(CalvelixWireguardAdapterName, StringComparison.OrdinalIgnoreCase));

        if (adapter is null)
        {
            return NetworkAdapterState.NotFound;
        }

        // Checked before the operational status, so an adapter without an Id is reported as
        // EmptyId even when it is up.
        if (string.IsNullOrEmpty(adapter.Id))
        {
            return NetworkAdapterState.EmptyId;
        }

        // NotPresent maps to NotFound, the same value as a missing adapter.
        return adapter.OperationalStatus switch
        {
            OperationalStatus.Up => NetworkAdapterState.Up,
            OperationalStatus.Testing => NetworkAdapterState.Testing,
            OperationalStatus.Dormant => NetworkAdapterState.Dormant,
            OperationalStatus.LowerLayerDown => NetworkAdapterState.LowerLayerDown,
            OperationalStatus.Down => NetworkAdapterState.Down,
            OperationalStatus.NotPresent => NetworkAdapterState.NotFound,
            _ => NetworkAdapterState.Unknown
        };
    }

    /// <summary>
    /// Succeeds when the adapter is present and up. Both check methods read the adapter list.
    /// </summary>
    public Result TryToFindCalvelixWireGuardAdapter(NetworkAdapterCheckMethod checkMethod)
    {
        var state = TryToGetCalvelixWireguardAdapterState();
        return state == NetworkAdapterState.Up
            ? Result.Ok()
            : Result.Fail($"Calvelix WireGuard adapter is not up: {state}");
    }

    /// <summary>
    /// The adapter's state, or ifAbsentReturn when there is no such adapter.
    /// </summary>
    public Task<NetworkAdapterState> GetWireguardAdapterStateAsyncEx(NetworkAdapterState ifAbsentReturn, CancellationToken cancellationToken = default) =>
        Task.Run(() =>
        {
            var state = TryToGetCalvelixWireguardAdapterState();
            // A NotPresent adapter also becomes NotFound, so it is replaced by ifAbsentReturn as
            // well.
            return state == NetworkAdapterState.NotFound ? ifAbsentReturn : state;
        }, cancellationToken);
}
