using System.Management;

namespace Calvelix.Utilities.Windows.Wmi;

public class WmiProvider : IWmiProvider
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Each result object becomes a dictionary of property name to value. Errors raised while
    /// building or reading the query are logged with the query text and returned as a failed result.
    /// </summary>
    public Result<IEnumerable<IReadOnlyDictionary<string, object>>> QueryWmi(string query)
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(query);

            var collection = searcher
                .Get()
                .Cast<ManagementObject>()
                .Select(o => o.Properties
                    .Cast<PropertyData>()
                    .ToDictionary(p => p.Name, p => p.Value))
                .ToList();

            return Result.Ok<IEnumerable<IReadOnlyDictionary<string, object>>>(collection);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Failed to query data from WMI. Query: '{query}'");
            return Result.Fail("Failed to query data from WMI");
        }
    }
}
