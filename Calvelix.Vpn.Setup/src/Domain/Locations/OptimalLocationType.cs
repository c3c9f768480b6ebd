/*
 * None is last here, so the default value 0 is Fastest, not None.
 */
namespace Calvelix.Domain.Locations
{
    public enum OptimalLocationType
    {
        Fastest,
        Nearest,
        Preferred,
        None
    }
}
