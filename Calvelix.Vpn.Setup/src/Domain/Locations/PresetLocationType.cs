/*
 * Two preset kinds; AutoConnect is 0 and therefore the default.
 */
namespace Calvelix.Domain.Locations
{
    public enum PresetLocationType
    {
        AutoConnect,
        QuickConnect
    }
}
