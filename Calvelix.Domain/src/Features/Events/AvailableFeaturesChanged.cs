/*
 * Snapshots the given features into an array when constructed, exposed as a read-only list.
 */
namespace Calvelix.Domain.Features.Events;

public class AvailableFeaturesChanged
{
    public AvailableFeaturesChanged(IEnumerable<AvailableFeature> availableFeatures)
    {
        AvailableFeatures = availableFeatures.ToArray();
    }

    public IReadOnlyList<AvailableFeature> AvailableFeatures { get; }
}
