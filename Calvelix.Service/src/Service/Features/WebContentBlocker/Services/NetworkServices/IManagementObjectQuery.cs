/*
 * Runs a WMI query string and returns the matching management objects.
 */
using System.Management;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;

public interface IManagementObjectQuery
{
  List<ManagementBaseObject> ManagementBaseObjectQuery(string query);
}
