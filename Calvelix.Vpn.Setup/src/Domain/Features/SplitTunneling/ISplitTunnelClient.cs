/*
 * Declares two split-tunneling clients. One takes application strings with a reverse flag and
 * raises a change event; the other takes domain strings. Both expose StopDriver.
 */
using Calvelix.Domain.SplitTunneling;
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Features.SplitTunneling
{
    public interface IAppSplitTunnelClient
    {
        Task EnableAppSplitTunneling(string[] apps, bool isReverse);

        Task DisableAppSplitTunneling();

        Task StopDriver();

        event EventHandler<SplitTunnelingChangedEventArgs> SplitTunnelingChanged;
    }

    public interface IIpSplitTunnelingClient
    {
        Task EnableIpSplitTunneling(string[] domains);

        Task DisableIpSplitTunneling();

        Task StopDriver();
    }
}
