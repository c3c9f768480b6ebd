/*
 * Declares a listener callback that receives a read-only list of features.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Features
{
    public interface IListenFeatureAvailabilityChanged
    {
        void OnFeatureAvailabilityChanged(IReadOnlyList<AvailableFeature> features);
    }

}
