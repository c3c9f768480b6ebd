/*
 * Wraps System.Management event watching behind a disposable interface that can be started and
 * stopped.
 */
using System.Management;

namespace TelleRen.Core.ExternalDevices;

public interface IManagementEventWatcher : IDisposable
{
    event EventArrivedEventHandler EventArrived;

    void Start();
    
    void Stop();
}
