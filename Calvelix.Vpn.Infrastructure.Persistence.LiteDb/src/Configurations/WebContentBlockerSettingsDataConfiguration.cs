using LiteDB;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Configurations;

public static class WebContentBlockerSettingsDataConfiguration
{
    /// <summary>
    /// This is a process-wide setting, so it affects strings in all collections.
    /// </summary>
    public static void Configure()
    {
        BsonMapper mapper = BsonMapper.Global;

        // Ensure that empty strings remain as they are and not converted to null
        mapper.EmptyStringToNull = false;
    }
}
