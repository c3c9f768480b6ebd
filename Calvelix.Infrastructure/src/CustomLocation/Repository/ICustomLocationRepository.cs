/*
 * Contract for storing custom locations. Saving takes metadata, while reads return either metadata
 * or the domain location objects. Deletion goes by Guid. LocationsChanged carries a whole list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.CustomLocation.Repository;

using CustomLocation = Calvelix.Domain.Locations.CustomLocation;

public interface ICustomLocationRepository
{
    /// <summary>
    /// The CustomLocation alias points at Domain.Locations, so this event and GetLocations carry
    /// that type, not the CustomLocationMetadata type.
    /// </summary>
    event EventHandler<List<CustomLocation>> LocationsChanged;
    Task<List<CustomLocation>> GetLocations();
    Task DeleteLocation(Guid id);
    Task SaveLocation(Domain.CustomLocation.CustomLocationMetadata location);
    Task<Domain.CustomLocation.CustomLocationMetadata> GetLocationMetadata(Guid id);
    Task<List<Domain.CustomLocation.CustomLocationMetadata>> GetLocationsMetadata();
}
