/*
 * Declares an async yes-or-no availability check for one feature.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Features
{
    public interface IFeatureAvailabilityProvider
    {
        Task<bool> IsFeatureAvailable(AvailableFeature feature);
    }
}
