/*
 * Listener that receives the new exit Location after it changes.
 */
namespace Calvelix.Domain.Locations.Events
{
    public interface IListenExitLocationChanged
    {
        void OnExitLocationChanged(Location location);
    }
}
