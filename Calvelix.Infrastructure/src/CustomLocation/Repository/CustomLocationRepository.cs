using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.CustomLocation;
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.CustomLocation.Repository;

using CustomLocation = Calvelix.Domain.Locations.CustomLocation;

/// <summary>
/// Custom locations kept in the settings storage. Every save or delete raises LocationsChanged
/// with the whole new list.
/// </summary>
public class CustomLocationRepository : ICustomLocationRepository
{
    private readonly ICustomLocationStorage _storage;

    public CustomLocationRepository(ICustomLocationStorage storage)
    {
        _storage = storage;
    }

    public event EventHandler<List<CustomLocation>>? LocationsChanged;

    public async Task<List<CustomLocation>> GetLocations()
    {
        return (await _storage.GetCustomLocations()).Select(ToLocation).ToList();
    }

    public async Task DeleteLocation(Guid id)
    {
        await _storage.DeleteCustomLocation(id);
        await RaiseLocationsChanged();
    }

    public async Task SaveLocation(CustomLocationMetadata location)
    {
        await _storage.SaveCustomLocation(location);
        await RaiseLocationsChanged();
    }

    public Task<CustomLocationMetadata> GetLocationMetadata(Guid id)
    {
        return _storage.GetCustomLocation(id);
    }

    public Task<List<CustomLocationMetadata>> GetLocationsMetadata()
    {
        return _storage.GetCustomLocations();
    }

    /// <summary>
    /// A name imported more than once carries its index, e.g. "office (2)"; the location connects
    /// to the server address of the configuration's endpoint.
    /// </summary>
    private static CustomLocation ToLocation(CustomLocationMetadata metadata)
    {
        var name = metadata.NameIndex > 0 ? $"{metadata.Name} ({metadata.NameIndex})" : metadata.Name;
        return new CustomLocation(metadata.Id, name, metadata.ServerAddress, metadata.PublicKey);
    }

    private async Task RaiseLocationsChanged()
    {
        LocationsChanged?.Invoke(this, await GetLocations());
    }
}
