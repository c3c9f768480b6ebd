/*
 * Lists the two preset kinds, AutoConnect (0) and QuickConnect (1).
 */
namespace Calvelix.Domain.Locations
{
    public enum PresetLocationType
    {
        AutoConnect,
        QuickConnect
    }
}
