/*
 * Immutable event carrying one integer percentage, stored as given with no range check.
 */
namespace Calvelix.Domain.VPN.Events
{
    public class VpnStatePercentageChanged
    {
        private readonly int percentage;

        public VpnStatePercentageChanged(int percentage)
        {
            this.percentage = percentage;
        }

        public int Percentage => percentage;
    }
}
