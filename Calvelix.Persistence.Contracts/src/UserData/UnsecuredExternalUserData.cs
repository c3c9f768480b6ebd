/*
 * Immutable record of an external user's location, network provider, restriction flag and last
 * update time; every member is required.
 */
using System;

namespace Calvelix.Persistence.Contracts.UserData;

public record UnsecuredExternalUserData
{
    public required string City { get; init; }

    public required string CountryCode { get; init; }

    public required string Region { get; init; }

    public required string Isp { get; init; }

    public required bool IsRestricted { get; init; }

    public required string Country { get; init; }

    public required DateTime LastUpdateDate { get; init; }
}
