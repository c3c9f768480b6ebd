using System.Net;

namespace Calvelix.Infrastructure.Networking.CleanWeb;

/// <summary>
/// The DNS resolvers that filter ads and malware (CleanWeb), set on the tunnel while CleanWeb is on.
/// The service's real resolver addresses are not in this code base: these are documentation
/// addresses (RFC 5737), to be replaced by the ones the VPN servers serve.
/// </summary>
public static class CleanWebServers
{
    public static readonly IPAddress PrimaryCleanWebDomain = IPAddress.Parse("192.0.2.53");

    public static readonly IPAddress SecondaryCleanWebDomain = IPAddress.Parse("198.51.100.53");

    public static readonly IPAddress[] CleanWebDomains = [PrimaryCleanWebDomain, SecondaryCleanWebDomain];
}
