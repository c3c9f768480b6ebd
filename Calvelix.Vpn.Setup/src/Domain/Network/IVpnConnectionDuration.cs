/*
 * Declares getters for the current and the last VPN connection duration.
 */
using System;

namespace Calvelix.Domain.Network
{
    public interface IVpnConnectionDuration
    {
        TimeSpan GetCurrentConnectionDuration();

        TimeSpan GetLastConnectionDuration();
    }
}
