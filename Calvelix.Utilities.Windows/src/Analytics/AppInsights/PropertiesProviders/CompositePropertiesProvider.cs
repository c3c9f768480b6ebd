/*
 * Merges the properties of several providers into one dictionary, in the order the providers were
 * passed. When a key appears more than once, the later provider's value wins. A provider that
 * throws is logged and contributes nothing, so the others are still reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders
{
    public class CompositePropertiesProvider : IGlobalPropertiesProvider
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IGlobalPropertiesProvider[] _propertiesProviders;

        public CompositePropertiesProvider(params IGlobalPropertiesProvider[] propertiesProviders)
        {
            // Copies the array so later changes to the caller's array do not alter the provider
            // list.
            _propertiesProviders = propertiesProviders.ToArray();
        }

        public IDictionary<string, string> GetProperties()
        {
            var properties = new Dictionary<string, string>();

            // SelectMany is lazy, so each provider is queried while this loop runs, anew on every
            // GetProperties call.
            foreach (var pair in _propertiesProviders.SelectMany(p =>
            {
                try
                {
                    return p.GetProperties();
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Failed to retrieve properties");
                }

                return new Dictionary<string, string>();
            }))
            {
                properties[pair.Key] = pair.Value;
            }

            return properties;
        }
    }
}
