/*
 * Event type with no data; its arrival alone is the signal to subscribers.
 */
namespace Calvelix.Locations.Events;

public class LocationsFirstScrolled
{
}
