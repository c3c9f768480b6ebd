using System.Collections.Generic;

namespace Calvelix.Locations.CustomLocation.Events;

/// <summary>
/// The imported custom locations changed; these are all of them now.
/// </summary>
public record CustomLocationsChanged(List<Domain.Locations.CustomLocation> Locations);
