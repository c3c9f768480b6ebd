/*
 * Saves lists of Location as JSON and reads them back, keeping one file per LocationType;
 * GetFilePath picks the file. Store replaces the whole file for a type. Retrieve returns an empty
 * list when the file is missing, holds JSON null or fails to parse.
 */
using Newtonsoft.Json;
using Calvelix.API.Models;
using Calvelix.Domain.Locations;
using System.Collections.Generic;
using System.IO;
using Location = Calvelix.API.Models.Location;

namespace Calvelix.Infrastructure.Locations;

public class JsonToFileLocationsCache
{
    private readonly JsonSerializer _jsonSerializer;
    private readonly string _generalFileName;
    private readonly string _doubleFileName;
    private readonly string _staticFileName;
    private readonly string _obfuscatedFileName;

    public JsonToFileLocationsCache(JsonSerializer jsonSerializer, string generalFileName, string doubleFileName,
        string staticFileName, string obfuscatedFileName)
    {
        _jsonSerializer = jsonSerializer;
        _generalFileName = generalFileName;
        _doubleFileName = doubleFileName;
        _staticFileName = staticFileName;
        _obfuscatedFileName = obfuscatedFileName;
    }

    public void Store(List<Location> objectToStore, LocationType type = LocationType.Generic)
    {
        // Opening a StreamWriter on a path creates or truncates the file, so each Store overwrites
        // the previous list instead of appending; disposing flushes it.
        using var sw = new StreamWriter(GetFilePath(type));
        _jsonSerializer.Serialize(sw, objectToStore);
    }

    public List<Location> Retrieve(LocationType type = LocationType.Generic)
    {
        // A missing file and unreadable JSON both give an empty list, so callers cannot tell the
        // two apart.
        if (!File.Exists(GetFilePath(type)))
            return new List<Location>();

        try
        {
            using var sw =
                new JsonTextReader(new StreamReader(GetFilePath(type))) { CloseInput = true };
            return _jsonSerializer.Deserialize<List<Location>>(sw) ?? new List<Location>();
        }
        catch (JsonException)
        {
            return new List<Location>();
        }
    }

    private string GetFilePath(LocationType type)
    {
        // Generic and any type not listed here fall through to the general file.
        return type switch
        {
            LocationType.MultiHop => _doubleFileName,
            LocationType.Static => _staticFileName,
            LocationType.Obfuscated => _obfuscatedFileName,
            _ => _generalFileName
        };
    }
}
