/*
 * Event carrying the new set of trusted network names.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Settings.Events
{
    public class TrustedNetworksChanged
    {
        private readonly IReadOnlyList<string> newTrustedNetworks;

        public TrustedNetworksChanged(IEnumerable<string> newTrustedNetworks)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not show
            // through; a null argument throws.
            this.newTrustedNetworks = newTrustedNetworks.ToList();
        }

        public IReadOnlyList<string> NewTrustedNetworks => newTrustedNetworks;
    }
}
