/*
 * Lists location groups; Generic is 0 and therefore the default value.
 */
namespace Calvelix.Domain.Locations
{
    public enum LocationType
    {
        Generic,
        MultiHop,
        Static,
        Obfuscated,
        DedicatedIp
    }
}
