/*
 * Listener that receives the new auto-connect Location after it changes.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenAutoconnectLocationChanged
    {
        void OnAutoconnectLocationChanged(Location location);
    }
}
