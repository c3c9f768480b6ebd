/*
 * Extension helper that turns a domain into a wildcard pattern for all of its subdomains.
 */
namespace TelleRen.Core.Contracts.NetProtection.Mappers;

public static class NetProtectionExtensions
{
    /// <summary>
    /// For example, "example.com" becomes "*.example.com"; C# concatenation treats a null domain as
    /// empty, so the result is "*.".
    /// </summary>
    public static string ToAllSubdomain(this string domain)
    {
        return "*." + domain;
    }
}
