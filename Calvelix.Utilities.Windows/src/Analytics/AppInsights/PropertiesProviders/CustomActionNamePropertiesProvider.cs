/*
 * Derives a customActionName property from the first command-line argument that is not a rooted
 * path. If no such argument exists, no property is reported.
 */
using Calvelix.Utilities.Environments;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders
{
    public class CustomActionNamePropertiesProvider : IGlobalPropertiesProvider
    {
        private readonly IEnvironment _environment;

        public CustomActionNamePropertiesProvider(IEnvironment environment)
        {
            _environment = environment;
        }

        public IDictionary<string, string> GetProperties()
        {
            var argument = _environment.GetCommandLineArgs().FirstOrDefault(x => Path.IsPathRooted(x) == false);

            if (argument is null)
            {
                return new Dictionary<string, string>();
            }

            var customActionName = ParseCustomActionName(argument);

            return new Dictionary<string, string> { { "customActionName", customActionName } };
        }

        private static string ParseCustomActionName(string argument)
        {
            // Strips a leading commands: prefix, surrounding quotes and every double dash, then
            // turns spaces into commas. For example, commands:"--install --silent" becomes
            // install,silent.
            return argument
                .TrimStart("commands:")
                .Trim('"')
                .Replace("--", string.Empty)
                .Replace(" ", ",");
        }
    }
}
