/*
 * Declares a callback that receives the new auto-connect Location.
 */
namespace Calvelix.Domain.Settings.Events
{
    public interface IListenAutoconnectLocationChanged
    {
        void OnAutoconnectLocationChanged(Locations.Location location);
    }
}
