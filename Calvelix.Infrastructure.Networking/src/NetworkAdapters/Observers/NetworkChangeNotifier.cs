using System.Net.NetworkInformation;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters.Observers;

/// <summary>
/// Passes on System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged.
/// </summary>
public class NetworkChangeNotifier : INetworkChangeNotifier
{
    /// <summary>
    /// Handlers go straight onto the static NetworkChange event and stay attached until removed.
    /// </summary>
    public event NetworkAddressChangedEventHandler NetworkAddressChanged
    {
        add => NetworkChange.NetworkAddressChanged += value;
        remove => NetworkChange.NetworkAddressChanged -= value;
    }
}
