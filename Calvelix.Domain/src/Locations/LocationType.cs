/*
 * Lists six location kinds numbered 0 to 5, with Generic as the default.
 */
namespace Calvelix.Domain.Locations
{
    public enum LocationType
    {
        Generic,
        MultiHop,
        Static,
        Obfuscated,
        DedicatedIp,
        Custom,
    }
}
