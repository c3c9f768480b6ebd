/*
 * Holds one analytics event name as a compile-time string constant.
 */
namespace Calvelix.Domain.VPN.DedicatedIp.Analytics;

public static class DedicatedIpAnalyticEvents
{
    public const string FailedToPersistAnonymousLocationDuringImport =
        "Vpn_DedicatedIp_FailedToPersistAnonymousLocationDuringImport";
}
