/*
 * Immutable event record carrying the new trusted networks as a read-only list.
 */
using System.Collections.Generic;
namespace Calvelix.Domain.Settings.Events
{
    public record TrustedNetworksChanged
    {
        public required IReadOnlyList<string> NewTrustedNetworks
        {
            get;
            init;
        }
    }
}
