/*
 * Carries the location from LocationValidator's NeedToSaveNewLocation event, together with the
 * preset location type the caller passed in, both fixed at construction.
 */
using System;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Locations.LocationValidation {
    public sealed class NewValidatedLocationEventArgs : EventArgs {
        private readonly Location _location;
        private readonly PresetLocationType _locationType;

        public NewValidatedLocationEventArgs(Location location, PresetLocationType locationType) {
            _location = location;
            _locationType = locationType;
        }

        public Location Location => _location;

        public PresetLocationType LocationType => _locationType;
    }
}
