/*
 * Declares two plain EventHandler events marking the start and finish of self-heal.
 */
using System;

namespace Calvelix.Domain.VPN
{
    public interface IWireguardSelfHeal
    {
        event EventHandler OnSelfHealFinished;

        event EventHandler OnSelfHealStarted;
    }
}
