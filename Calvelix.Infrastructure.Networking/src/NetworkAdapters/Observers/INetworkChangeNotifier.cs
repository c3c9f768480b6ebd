/*
 * Exposes a network address change event using the System.Net.NetworkInformation handler type.
 */
using System.Net.NetworkInformation;

namespace Calvelix.Infrastructure.Networking.NetworkAdapters.Observers;

public interface INetworkChangeNotifier
{
    event NetworkAddressChangedEventHandler NetworkAddressChanged;
}
