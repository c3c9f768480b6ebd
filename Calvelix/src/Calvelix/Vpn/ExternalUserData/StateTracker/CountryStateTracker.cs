/*
 * Keeps a single country, country code and city record for the user, starting from empty strings
 * and overwritten by whichever of three events arrives last. At app start it loads the stored
 * external user data. A later external-data event replaces all three fields. A change of exit
 * location rewrites them from the chosen location. Each handler hands UpdateState a function that
 * maps the current state to the next one.
 */
using Caliburn.Micro;
using Calvelix.Common.StateTracking;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;
using Calvelix.Utilities;
using Calvelix.Application.Resources.Geo;

namespace Calvelix.Vpn.ExternalUserData.StateTracker;

/// <summary>
/// Each handler returns the state to keep, so an event that carries nothing usable returns the
/// incoming state unchanged.
/// </summary>
public class CountryStateTracker : StateTrackerBase<CountryState>, IHandle<AppStarting>,
    IHandle<ExternalUserDataChanged>,
    IHandle<ExitLocationStateChanged>
{
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalDataRepository;

    public CountryStateTracker(IUnsecuredExternalUserDataRepository unsecuredExternalDataRepository) :
        base(GetInitialState())
    {
        _unsecuredExternalDataRepository = unsecuredExternalDataRepository;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        // If the repository returns null, the empty initial state or whatever was already set
        // stays in place.
        await UpdateState(async s =>
        {
            var externalUserData = await _unsecuredExternalDataRepository.GetUnsecuredExternalUserData();
            if (externalUserData == null)
            {
                return s;
            }

            return new CountryState
            {
                Country = externalUserData.Country,
                CountryCode = externalUserData.CountryCode,
                City = externalUserData.City
            };
        });
    }

    /// <summary>
    /// A single location sets all three fields. A multi-hop location sets only country and code,
    /// and the `with` copy keeps the previous City value. Any other location type leaves the state
    /// untouched.
    /// </summary>
    public async Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
    {
        await UpdateState(s =>
        {
            switch (message.Location)
            {
                case Location location:
                    var name = GetLocationCity(location);
                    return s with { Country = location.Country, CountryCode = location.Code, City = name };
                case MultiHopLocation multiHopLocation:
                    return s with { Country = multiHopLocation.Country, CountryCode = multiHopLocation.Code};
                default:
                    return s;
            }
        });
    }

    /// <summary>
    /// Unlike the exit-location handler, this replaces the whole record rather than copying fields
    /// from the old one.
    /// </summary>
    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        await UpdateState(s =>
            new CountryState
            {
                Country = message.Country,
                CountryCode = message.CountryCode,
                City = message.City,
            });
    }

    /// <summary>
    /// Builds a resource key from the location code, an underscore and the location name passed
    /// through RemoveWhitespace, then looks it up in the Geo resources for Geo.Culture. If no entry
    /// exists, the raw location name is used.
    /// </summary>
    private static string GetLocationCity(Location location)
    {
        var name = $"{location.Code}_{location.Name.RemoveWhitespace()}";
        return Geo.ResourceManager.GetString(name, Geo.Culture) ?? location.Name;
    }

    /// <summary>
    /// Empty strings rather than nulls, so the fields have a non-null value before any event
    /// arrives.
    /// </summary>
    private static CountryState GetInitialState()
    {
        return new CountryState
        {
            Country = string.Empty,
            CountryCode = string.Empty,
            City = string.Empty,
        };
    }
}
