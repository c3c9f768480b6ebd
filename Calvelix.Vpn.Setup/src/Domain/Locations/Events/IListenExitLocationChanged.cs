/*
 * Declares a listener callback that receives the new exit Location.
 */
namespace Calvelix.Domain.Locations.Events
{
    public interface IListenExitLocationChanged
    {
        void OnExitLocationChanged(Location location);
    }
}
