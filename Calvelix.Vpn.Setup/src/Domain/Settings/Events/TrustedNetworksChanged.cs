/*
 * Event payload holding network names. The constructor copies the input with ToList, so later
 * changes to the source don't show through, and null input throws.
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
            this.newTrustedNetworks = newTrustedNetworks.ToList();
        }

        public IReadOnlyList<string> NewTrustedNetworks => newTrustedNetworks;
    }
}
