/*
 * Event type with no data; subscribers react to its arrival, not to its contents.
 */
namespace Calvelix.Locations.Events;

public class OptimalLocationsChanged
{
}
