/*
 * Creates an IManagementEventWatcher from a query string supplied by the caller.
 */
namespace TelleRen.Core.ExternalDevices;

public interface IManagementEventWatcherFactory
{
    IManagementEventWatcher Create(string query);
}
