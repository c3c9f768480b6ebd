/*
 * Resolves the quick-connect location from the stored optimal-location type. The Preferred type
 * reads the saved preferred location, optionally through the location validator; any other type
 * builds an OptimalLocation of that type. In restricted mode, a location that has a transit
 * location is dropped. When the validator reports a replacement for a quick-connect location, the
 * subscribed handler saves it as the new preferred location.
 */
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Locations.LocationValidation;
using Calvelix.Utilities.Functional;

namespace Calvelix.Domain.Settings.Locations.QuickConnect
{
    public class QuickConnect : IQuickConnect
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly SettingsStorage _settingsStorage;
        private readonly ILocationValidator _locationValidator;
        private readonly IRestrictedModeState _restrictedModeState;
        
        public QuickConnect(SettingsStorage settingsStorage, ILocationValidator locationValidator, IRestrictedModeState restrictedModeState)
        {
            _settingsStorage = settingsStorage;
            _locationValidator = locationValidator;
            _restrictedModeState = restrictedModeState;
            SubscribeToEvents();
        }

        public async Task<Option<Location>> GetOptimalLocation()
        {
            // Skips validation, so a stored preferred location is returned as it is.
            return await GetLocation(false);
        }

        public async Task<Option<Location>> GetValidatedOptimalLocation()
        {
            return await GetLocation(true);
        }

        private async Task<Option<Location>> GetLocation(bool isValidationRequired)
        {
            var optimalLocationType = await _settingsStorage.GetOptimalLocationType();

            // For Preferred, a missing preferred location yields None; every other type always
            // yields a value.
            Option<Location> quickConnectLocation = optimalLocationType switch
            {
                OptimalLocationType.Preferred => isValidationRequired
                    ? await GetValidatedPreferredLocation()
                    : await _settingsStorage.GetPreferredLocation(),
                _ => new OptimalLocation(optimalLocationType)
            };

            // In restricted mode a location with a TransitLocation becomes None, and locations
            // without one pass through.
            if (quickConnectLocation.HasValue && _restrictedModeState.IsRestricted)
            {
                if (quickConnectLocation.Value.TransitLocation.HasValue)
                {
                    return Option<Location>.None;
                }
            }

            return quickConnectLocation;
        }

        private async Task<Option<Location>> GetValidatedPreferredLocation()
        {
            try
            {
                Option<Location> location = await _settingsStorage.GetPreferredLocation();
                if (!location.HasValue)
                {
                    return Option<Location>.None;
                }

                return await _locationValidator.GetValidatedLocation(location.Value, PresetLocationType.QuickConnect);
            }
            catch (DomainException ex) when (ex.DomainType == DomainExceptionTypes.InvalidLocation)
            {
                // Only InvalidLocation domain errors become None; other exceptions propagate to
                // the caller.
                _logger.Error(ex, "Failed to get preferred location for quick connect.");
                return Option<Location>.None;
            }
        }

        private void SubscribeToEvents()
        {
            _locationValidator.NeedToSaveNewLocation += OnNeedToSaveNewLocation;
        }

        private async void OnNeedToSaveNewLocation(object sender, NewValidatedLocationEventArgs e)
        {
            // The event also carries entries for other preset types, so only quick-connect entries
            // replace the preferred location.
            if (e.LocationType != PresetLocationType.QuickConnect)
            {
                return;
            }

            await _settingsStorage.SavePreferredLocation(e.Location);
        }
    }
}
