/*
 * Declares one event that delivers a read-only list of available features.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Domain.Features
{
    public interface IFeatureAvailabilityNotifier
    {
        event EventHandler<IReadOnlyList<AvailableFeature>> FeatureAvailabilityChanged;
    }
}
