/*
 * Declares parsing an INI file at a path into string key/value pairs.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Configuration;

public interface IConfigurationParser
{
    Dictionary<string, string> ParseIniFile(string path);
}
