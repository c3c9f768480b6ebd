/*
 * Turns command-line arguments of the form property:key-value into global properties.
 */
using Calvelix.Utilities.Environments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders
{
    public class CommandLineArgumentsPropertiesProvider : IGlobalPropertiesProvider
    {
        private readonly IEnvironment _environment;

        public CommandLineArgumentsPropertiesProvider(IEnvironment environment)
        {
            _environment = environment;
        }

        public IDictionary<string, string> GetProperties()
        {
            // Only arguments starting with property: (case-sensitive) are used. The rest is split
            // on its first dash, and entries that do not give exactly two non-empty parts are
            // dropped, so property:env-prod yields env=prod. Two arguments with the same key make
            // ToDictionary throw.
            return _environment
                .GetCommandLineArgs()
                .Where(a => a.StartsWith("property:", StringComparison.InvariantCulture))
                .Select(a => a.TrimStart("property:"))
                .Select(a => a.SplitOnFirst('-'))
                .Where(a => a.Length == 2)
                .Where(AllNonEmptyValues)
                .ToDictionary(
                    a => a[0],
                    a => a[1]
                );
        }

        /// <summary>
        /// Rejects a split pair if either its key or its value is null or empty.
        /// </summary>
        private static bool AllNonEmptyValues(IEnumerable<string> values)
        {
            return values.All(v => !string.IsNullOrEmpty(v));
        }
    }
}
