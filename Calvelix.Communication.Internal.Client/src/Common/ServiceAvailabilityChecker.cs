/*
 * Decides whether a named service is available in one of two ways: by asking the Windows service
 * provider, or by looking for a process of that name. The cached variants share a base class that
 * remembers positive answers per name and leaves the actual probe to a subclass, while the
 * uncached ones probe on every call. The cached Windows check counts a service as available
 * whenever the provider returns it, but the uncached one also requires it to be starting or
 * running.
 */
namespace Calvelix.Communication.Internal.Client.Common;

using System.Collections.Concurrent;
using System.Diagnostics;
using Calvelix.Utilities.OperatingSystem;

public class CachedServiceAvailabilityChecker : CachedServiceAvailabilityCheckerBase
{
    private readonly IWindowsServiceProvider _serviceProvider;

    public CachedServiceAvailabilityChecker(IWindowsServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    protected override bool IsProcessAvailable(string serviceName)
    {
        var service = _serviceProvider.GetService(serviceName);
        return service != null;
    }
}

public abstract class CachedServiceAvailabilityCheckerBase : IServiceAvailabilityChecker
{
    private readonly object _lock = new();

    /// <summary>
    /// The names found so far; each name is cached on its own, so finding one says nothing of another.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> _foundServices = new();

    /// <summary>
    /// A name is probed again on every call until it is found once. After that it stays available
    /// for the life of the instance, even if the service later stops.
    /// </summary>
    public bool IsServiceAvailable(string serviceName)
    {
        if (_foundServices.ContainsKey(serviceName))
            return true;

        // Checking again under the lock stops two threads that both missed the cache from running
        // the probe for the same name.
        lock (_lock)
        {
            if (_foundServices.ContainsKey(serviceName))
                return true;

            var wasServiceFound = IsProcessAvailable(serviceName);
            if (wasServiceFound)
                _foundServices[serviceName] = true;

            return wasServiceFound;
        }
    }

    protected abstract bool IsProcessAvailable(string serviceName);
}

public class DebugCachedServiceAvailabilityChecker : CachedServiceAvailabilityCheckerBase
{
    protected override bool IsProcessAvailable(string serviceName)
    {
        var processes = Process.GetProcessesByName(serviceName);
        return processes.Any();
    }
}

public class DebugServiceAvailabilityChecker : IServiceAvailabilityChecker
{
    public bool IsServiceAvailable(string serviceName)
    {
        var processes = Process.GetProcessesByName(serviceName);
        return processes.Any();
    }
}

public class ServiceAvailabilityChecker : IServiceAvailabilityChecker
{
    private readonly IWindowsServiceProvider _serviceProvider;

    public ServiceAvailabilityChecker(IWindowsServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public bool IsServiceAvailable(string serviceName)
    {
        var service = _serviceProvider.GetService(serviceName);
        return service != null && (service.IsStarting || service.IsRunning);
    }
}
