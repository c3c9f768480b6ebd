/*
 * Immutable message carrying a single countdown value as a double, set once in the constructor.
 */
using Calvelix.Messaging;
using Calvelix.ServiceContracts.PauseVpn;

namespace Calvelix.ServiceContracts.PauseVpn
{
    public class PauseVpnCountdownChanged
    {
        public PauseVpnCountdownChanged(double countdown)
        {
            Countdown = countdown;
        }
        public double Countdown { get; }
    }
}
