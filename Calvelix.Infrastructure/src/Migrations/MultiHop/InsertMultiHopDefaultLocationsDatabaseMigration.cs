/*
 * Seeds the MultiHop location repository once from the JSON resource multi_hop_locations.json and
 * tracks this with a settings flag. RunMigration deserializes a list of MultiHopLocationData,
 * saves it to the repository and then marks MultiHop as initialized. WasMigrated returns that
 * flag.
 */
using System.Reflection;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Infrastructure.Locations;
using Calvelix.Infrastructure.Resources;

namespace Calvelix.Infrastructure.Migrations.MultiHop;

public class InsertMultiHopDefaultLocationsDatabaseMigration : IInsertMultiHopDefaultLocationsDatabaseMigration
{
    private const string MultiHopLocationsResource = "multi_hop_locations.json";
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IMultiHopSettings _settings;
    private readonly IMultiHopLocationRepository _multiHopRepository;
    private readonly IResourceRepository _resourceRepository;

    public InsertMultiHopDefaultLocationsDatabaseMigration(IMultiHopSettings settings, IMultiHopLocationRepository multiHopRepository, IResourceRepository resourceRepository)
    {
        _settings = settings;
        _multiHopRepository = multiHopRepository;
        _resourceRepository = resourceRepository;
    }

    public async Task RunMigration()
    {
        // Resources are looked up in the entry assembly, meaning the started executable, not the
        // assembly that holds this class.
        var assembly = Assembly.GetEntryAssembly();
        var multiHopLocations = _resourceRepository.GetDeserializedResource<global::System.Collections.Generic.List<MultiHopLocationData>>(MultiHopLocationsResource, assembly);

        // On a null result the flag is not saved, so WasMigrated stays false and the migration can
        // run again later.
        if (multiHopLocations == null)
        {
            _logger.Error("Failed to setup initial locations for MultiHop.");
            return;
        }

        await _multiHopRepository.Save(multiHopLocations);

        // The flag is saved only after the locations are stored, so an exception from Save leaves
        // it unset.
        await _settings.SaveIsMultiHopInitialized();
    }

    public async Task<bool> WasMigrated()
    {
        return await _settings.GetIsMultiHopInitialized();
    }
}
