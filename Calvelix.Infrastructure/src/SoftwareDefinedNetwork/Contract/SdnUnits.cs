/*
 * Known SDN unit names as string constants, including None for no unit.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

public static class SdnUnits
{
    public const string None = "";
    public const string LocationRotator = "location-rotator";
}
