/*
 * Listener that receives the OptimalLocationType value selected after a change.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenOptimalLocationTypeChanged
    {
        void OnOptimalLocationTypeChanged(OptimalLocationType optimalType);
    }
}
