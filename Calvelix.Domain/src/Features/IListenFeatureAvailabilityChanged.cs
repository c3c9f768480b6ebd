/*
 * Listener that receives a read-only list of AvailableFeature values when availability changes.
 */
namespace Calvelix.Domain.Features;

public interface IListenFeatureAvailabilityChanged
{
    void OnFeatureAvailabilityChanged(IReadOnlyList<AvailableFeature> features);
}
