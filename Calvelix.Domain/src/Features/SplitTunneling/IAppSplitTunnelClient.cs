/*
 * Enables app split tunneling for an array of apps, given a main IP and a tunnel IP and optionally
 * reversed, and raises an event when split tunneling changes.
 */
using Calvelix.Domain.SplitTunneling;

namespace Calvelix.Domain.Features.SplitTunneling;

public interface IAppSplitTunnelClient
{
    event EventHandler<SplitTunnelingChangedEventArgs> SplitTunnelingChanged;

    Task EnableAppSplitTunneling(string mainIp, string tunnelIp, string[] apps, bool isReverse);

    Task DisableAppSplitTunneling();
}
