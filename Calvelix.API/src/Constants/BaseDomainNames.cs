/*
 * Holds the production and testing base domain names as constants.
 */
namespace Calvelix.API.Constants;

public static class BaseDomainNames
{
    public const string Production = "vpnservice.example";
    public const string Testing = "vpnservicetest.example";
}
