/*
 * Carries a snapshot of the available features as an event payload; the constructor copies the
 * sequence into an array, so later additions or removals in the source are not seen.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Features.Events
{
    public class AvailableFeaturesChanged
    {
        private readonly IReadOnlyList<AvailableFeature> availableFeatures;

        public AvailableFeaturesChanged(IEnumerable<AvailableFeature> availableFeatures)
        {
            this.availableFeatures = availableFeatures.ToArray();
        }

        public IReadOnlyList<AvailableFeature> AvailableFeatures => availableFeatures;
    }
}
