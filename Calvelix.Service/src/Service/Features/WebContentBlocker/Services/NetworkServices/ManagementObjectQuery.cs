/*
 * Runs a WMI query string through ManagementObjectSearcher and returns the matched objects as a
 * list, which is empty when nothing matches.
 */
using System.Management;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public class ManagementObjectQuery : IManagementObjectQuery
{
  public List<ManagementBaseObject> ManagementBaseObjectQuery(string query)
  {
    using var searcher = new ManagementObjectSearcher(query);

    var results = searcher.Get();
    var list = new List<ManagementBaseObject>();
    // Copying drains the result collection before the searcher is disposed when the method exits.
    foreach (var item in results)
    {
      list.Add(item);
    }
    return list;
  }
}
