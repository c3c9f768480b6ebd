/*
 * A disposable watcher that reports external device removals. It runs between calls to start and
 * stop watching.
 */
using TelleRen.Core.Contracts.ExternalDevices.Events;

namespace TelleRen.Core.Contracts.ExternalDevices;

public interface IExternalDeviceEventWatcher : IDisposable
{
    event EventHandler<ExternalDeviceDisconnected> ExternalDeviceDisconnected;

    void StartWatching();
    void StopWatching();
}
