/*
 * Raises ExternalDeviceDisconnected with the drive name from each WMI Win32_VolumeChangeEvent
 * whose EventType is 3. StartWatching creates a watcher through the factory, subscribes to it and
 * starts it. StopWatching and Dispose stop the watcher, dispose it and clear it. After that,
 * StartWatching can create a fresh watcher.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TelleRen.Core.Contracts.ExternalDevices;
using TelleRen.Core.Contracts.ExternalDevices.Events;

namespace TelleRen.Core.ExternalDevices;

public class ExternalDeviceEventWatcher : IExternalDeviceEventWatcher
{
    private const string EventQuery = "SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 3";

    private readonly IManagementEventWatcherFactory _watcherFactory;
    
    private IManagementEventWatcher? _volumeChangeEventWatcher;
    /// <summary>
    /// True only between a completed StartWatching and the next StopWatching or Dispose.
    /// </summary>
    private bool _isRunning;
    public event EventHandler<ExternalDeviceDisconnected>? ExternalDeviceDisconnected;

    public ExternalDeviceEventWatcher(IManagementEventWatcherFactory watcherFactory)
    {
        _watcherFactory = watcherFactory;
    }

    public void StartWatching()
    {
        // Prevents a second start from creating another watcher while the first keeps running with
        // no reference left to stop it.
        if (_isRunning)
        {
            return;
        }

        _volumeChangeEventWatcher = _watcherFactory.Create(EventQuery);

        _volumeChangeEventWatcher.EventArrived += VolumeChangeEventArrived;
        
        _volumeChangeEventWatcher.Start();
        
        _isRunning = true;
    }

    public void StopWatching()
    {
        if (!_isRunning)
        {
            return;
        }
        
        Dispose();
    }

    public void Dispose()
    {
        // Null-conditional calls let Dispose run before any start, or twice in a row, without
        // throwing.
        _volumeChangeEventWatcher?.Stop();
        _volumeChangeEventWatcher?.Dispose();
        _volumeChangeEventWatcher = null;

        _isRunning = false;
    }
    
    private void VolumeChangeEventArrived(object sender, System.Management.EventArrivedEventArgs e)
    {
        var driveName = e.NewEvent["DriveName"].ToString();

        ExternalDeviceDisconnected?.Invoke(this, new ExternalDeviceDisconnected
        {
            DevicePath = driveName
        });
    }
}
