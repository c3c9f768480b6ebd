/*
 * Holds the immutable unsecured external user data fields; every property must be set on creation.
 */
namespace Calvelix.VPN.ExternalUserData.Models;

public record UnsecuredExternalUserDataModel
{
    public required string City { get; init; }

    public required string CountryCode { get; init; }

    public required string Region { get; init; }

    public required string Isp { get; init; }

    public required bool IsRestricted { get; init; }

    public required string Country { get; init; }
}
