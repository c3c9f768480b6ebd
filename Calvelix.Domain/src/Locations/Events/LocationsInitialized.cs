/*
 * Empty marker event with no data; only its type is carried.
 */
namespace Calvelix.Domain.Locations.Events
{
    public class LocationsInitialized
    {
    }
}
