/*
 * Wraps the caller's string dictionary without copying it, lets callers add entries, and returns a
 * new dictionary that leaves out entries whose value is null or empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Analytics
{
    public class AnalyticsData
    {
        private readonly Dictionary<string, string> _data;

        public AnalyticsData(Dictionary<string, string> initialData)
        {
            _data = initialData;
        }

        public void Add(string key, string value)
        {
            // Dictionary.Add throws on a duplicate key.
            _data.Add(key, value);
        }

        public Dictionary<string, string> GetAllFields()
        {
            return _data
                .Where(kvp => !string.IsNullOrEmpty(kvp.Value))
                .ToDictionary(k => k.Key, v => v.Value);
        }
    }
}
