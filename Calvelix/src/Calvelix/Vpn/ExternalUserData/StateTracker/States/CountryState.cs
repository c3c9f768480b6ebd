/*
 * Tracked state holding country, country code and city. All are required strings, and as a record
 * it compares by value.
 */
using Calvelix.Common.StateTracking;

namespace Calvelix.Vpn.ExternalUserData.StateTracker.States;

public record CountryState : IState
{
    public required string Country { get; init; }

    public required string CountryCode { get; init; }

    public required string City { get; init; }
}
