/*
 * Provider that contributes no global properties; it returns a new empty dictionary on each call.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights
{
    public class EmptyGlobalPropertiesProvider : IGlobalPropertiesProvider
    {
        public IDictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>();
        }
    }
}
