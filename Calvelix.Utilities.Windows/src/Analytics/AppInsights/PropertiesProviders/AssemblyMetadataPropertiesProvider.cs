/*
 * Reports the given assembly's version as the single global property named version.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders
{
    public class AssemblyMetadataPropertiesProvider : IGlobalPropertiesProvider
    {
        private readonly Assembly _assembly;

        public AssemblyMetadataPropertiesProvider(Assembly assembly)
        {
            _assembly = assembly;
        }

        public IDictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>
            {
                ["version"] = GetVersion(),
            };
        }

        private string GetVersion()
        {
            // AssemblyName.Version can be null, in which case unknown is sent; otherwise the value
            // looks like 1.2.3.0.
            return _assembly.GetName().Version?.ToString() ?? "unknown";
        }
    }
}
