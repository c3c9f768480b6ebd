/*
 * Reads an INI file into a flat dictionary keyed "section:key", building a configuration from a
 * shared builder.
 */
using Microsoft.Extensions.Configuration;

namespace Calvelix.Utilities.Configuration;

public class ConfigurationParser : IConfigurationParser
{
    private readonly IConfigurationBuilder _configurationBuilder;

    public ConfigurationParser(IConfigurationBuilder configurationBuilder)
    {
        _configurationBuilder = configurationBuilder;
    }

    public Dictionary<string, string> ParseIniFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException("The configuration file was not found.", filePath);
        }

        // Without clearing, sources added by earlier calls would merge into this result.
        _configurationBuilder.Sources.Clear();
        var configuration = _configurationBuilder
            .AddIniFile(filePath)
            .Build();

        Dictionary<string, string> configurationDictionary = new();
        // Only keys inside a section are copied; for example, [Net] Port=80 gives "Net:Port"
        // mapped to "80".
        foreach (var section in configuration.GetChildren())
        {
            foreach (var kvp in section.GetChildren())
            {
                string key = $"{section.Key}:{kvp.Key}";
                configurationDictionary[key] = kvp.Value!;
            }
        }

        return configurationDictionary;
    }
}
