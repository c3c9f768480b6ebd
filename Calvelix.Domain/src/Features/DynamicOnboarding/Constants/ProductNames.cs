/*
 * Holds product name strings. AlternativeId maps to "Alternative ID", with a space, unlike its
 * member name.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Constants;

public static class ProductNames
{
    public const string Vpn = "VPN";
    public const string Antivirus = "Antivirus";
    public const string Alert = "Alert";
    public const string AlternativeId = "Alternative ID";
    public const string Search = "Search";
}
