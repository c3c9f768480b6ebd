/*
 * Saves lists of Location objects as JSON files, one file per location type, and reads them back.
 * Store and Retrieve both get their path from GetCacheFilePath, so Retrieve reads the same file
 * that Store wrote for that type. Retrieve returns an empty list when the file is missing,
 * contains JSON null, or cannot be parsed as JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Calvelix.API.Models;
using Calvelix.Domain.Locations;
using Location = Calvelix.API.Models.Location;
using System.IO;

namespace Calvelix.Infrastructure.Locations
{
    public class JsonToFileLocationsCache
    {
        private readonly JsonSerializer jsonSerializer;
        private readonly string generalFileName;
        private readonly string doubleFileName;
        private readonly string staticFileName;
        private readonly string obfuscatedFileName;

        public JsonToFileLocationsCache(JsonSerializer jsonSerializer, string generalFileName, string doubleFileName, string staticFileName, string obfuscatedFileName)
        {
            this.jsonSerializer = jsonSerializer;
            this.generalFileName = generalFileName;
            this.doubleFileName = doubleFileName;
            this.staticFileName = staticFileName;
            this.obfuscatedFileName = obfuscatedFileName;
        }

        public void Store(List<Location> objectToStore, LocationType type = LocationType.Generic)
        {
            // A StreamWriter opened on a path replaces any existing contents, so each Store
            // overwrites the previous list for that type rather than appending to it.
            using (StreamWriter file = new StreamWriter(GetCacheFilePath(type)))
                jsonSerializer.Serialize(file, objectToStore);
        }

        public List<Location> Retrieve(LocationType type = LocationType.Generic)
        {
            if (!File.Exists(GetCacheFilePath(type)))
                return new List<Location>();

            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StreamReader(GetCacheFilePath(type))))
                {
                    // When the JsonTextReader is disposed, it also closes the StreamReader it
                    // wraps, which releases the file handle.
                    reader.CloseInput = true;
                    return jsonSerializer.Deserialize<List<Location>>(reader) ?? new List<Location>();
                }
            }
            catch (JsonException)
            {
                // Only JSON errors are caught here; I/O exceptions from opening or reading the
                // file still propagate to the caller.
                return new List<Location>();
            }
        }

        private string GetCacheFilePath(LocationType type)
        {
            switch (type)
            {
                case LocationType.MultiHop:
                    return doubleFileName;
                case LocationType.Static:
                    return staticFileName;
                case LocationType.Obfuscated:
                    return obfuscatedFileName;
                // Generic, and any type without its own case, maps to the general file.
                default:
                    return generalFileName;
            }
        }
    }
}
