/*
 * Synchronous callback contract that receives one OptimalLocationType value and returns nothing.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenOptimalLocationTypeChanged
    {
        void OnOptimalLocationTypeChanged(OptimalLocationType optimalType);
    }
}
