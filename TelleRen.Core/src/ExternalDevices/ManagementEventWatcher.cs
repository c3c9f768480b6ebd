/*
 * Wraps System.Management's ManagementEventWatcher behind IManagementEventWatcher, so the device
 * watcher gets watchers from a factory instead of building WMI watchers itself. Each Create call
 * returns a new wrapper over its own watcher for the given WQL event query, and EventArrived
 * subscriptions pass straight through to it.
 */
using System.Management;

namespace TelleRen.Core.ExternalDevices;

public class ManagementEventWatcherFactory : IManagementEventWatcherFactory
{
    public IManagementEventWatcher Create(string query)
    {
        return new ManagementEventWatcherWrapper(query);
    }
}

public class ManagementEventWatcherWrapper : IManagementEventWatcher
{
    private readonly ManagementEventWatcher _watcher;

    public event EventArrivedEventHandler? EventArrived
    {
        add => _watcher.EventArrived += value;
        remove => _watcher.EventArrived -= value;
    }

    public ManagementEventWatcherWrapper(string query)
    {
        _watcher = new ManagementEventWatcher
        {
            Query = new WqlEventQuery(query)
        };
    }

    public void Start()
    {
        _watcher.Start();
    }

    public void Stop()
    {
        _watcher.Stop();
    }

    public void Dispose()
    {
        _watcher.Dispose();
    }
}
