/*
 * Lists six optimal-location choices; value 0, and so the default, is Fastest, not None.
 */
namespace Calvelix.Domain.Locations
{
    public enum OptimalLocationType
    {
        Fastest,
        Nearest,
        Preferred,
        None,
        Standard,
        Dedicated,
    }
}
