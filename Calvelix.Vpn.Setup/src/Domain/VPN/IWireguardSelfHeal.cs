/*
 * Contract that exposes a single plain EventHandler event with no typed payload.
 */
using System;

namespace Calvelix.Domain.VPN
{
    public interface IWireguardSelfHeal
    {
        event EventHandler OnSelfHealFinished;
    }
}
