/*
 * String constants naming SDN units, for use as the sdnUnit argument of RerouteToSdnUnit.
 */
namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

public static class SdnUnits
{
    public const string None = "";
    public const string LocationRotator = "location-rotator";
}
