/*
 * Contract for key/value pairs that AppInsightsFactory attaches to a client as global properties.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights
{
    public interface IGlobalPropertiesProvider
    {
        IDictionary<string, string> GetProperties();
    }
}
