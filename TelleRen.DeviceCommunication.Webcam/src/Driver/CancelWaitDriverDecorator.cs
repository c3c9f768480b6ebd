/*
 * Wraps another driver control so that reading or posting the request list interrupts a blocked
 * change wait instead of queuing behind it. WaitForRequestChanges holds the write side of a
 * reader-writer lock for the whole blocking call, while GetRequests and SetRequests need the read
 * side. When they cannot get the read side, they cancel the handle's pending I/O and retry until
 * the waiter lets go. Create and Cancel pass straight through.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Handles;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using System;
using System.Threading;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public class CancelWaitDriverDecorator : IWebcamDriverControl
    {
        private readonly IWebcamDriverControl _driverControl;
        /// <summary>
        /// The write side admits one change wait at a time. The read side admits list reads and
        /// writes, which may overlap each other.
        /// </summary>
        private readonly ReaderWriterLockSlim _slim = new ReaderWriterLockSlim();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public CancelWaitDriverDecorator(IWebcamDriverControl driverControl)
        {
            _driverControl = driverControl;
        }

        public IFileHandle Create() => _driverControl.Create();

        public bool Cancel(IFileHandle handle) => _driverControl.Cancel(handle);

        public void WaitForRequestChanges(IFileHandle handle)
        {
            try
            {
                Logger.Trace("Entering WaitForRequestChanges");

                _slim.EnterWriteLock();
                Logger.Trace("Write lock taken");

                _driverControl.WaitForRequestChanges(handle);
            }
            finally
            {
                Logger.Trace("Releasing write lock");

                _slim.ExitWriteLock();
                Logger.Trace("Write lock free");
            }
        }

        public WebcamRequest[] GetRequests(IFileHandle handle)
        {
            return CancelAndWaitForExclusiveAccess(handle, () => _driverControl.GetRequests(handle));
        }

        public void SetRequests(IFileHandle handle, WebcamRequest[] requests)
        {
            CancelAndWaitForExclusiveAccess(handle, () => _driverControl.SetRequests(handle, requests));
        }

        private void CancelAndWaitForExclusiveAccess(IFileHandle handle, Action action)
        {
            // Adapts the void action to the generic overload; the true result is discarded.
            CancelAndWaitForExclusiveAccess(handle, () =>
            {
                action();
                return true;
            });
        }

        private T CancelAndWaitForExclusiveAccess<T>(IFileHandle handle, Func<T> func)
        {
            int timeout = 0;

            try
            {
                Logger.Trace("Entering CancelAndWaitForExclusiveAccess");

                // The first try uses a zero timeout, so no cancel is sent when no wait is running,
                // and each later try waits up to 100 ms after a fresh cancel. Example: a wait
                // holds the lock, so the zero try fails and Cancel aborts the wait. The next try
                // succeeds once WaitForRequestChanges releases the write lock in its finally
                // block.
                while (!_slim.TryEnterReadLock(timeout))
                {
                    Logger.Trace("Absolute wait started");
                    timeout = 100;

                    bool cancel = _driverControl.Cancel(handle);
                    Logger.Trace($"Cancel: {cancel}");
                }

                Logger.Trace("Read lock taken");

                var result = func();

                Logger.Trace("Closing CancelAndWaitForExclusiveAccess");

                return result;
            }
            finally
            {
                // Cancel can throw before the read lock is taken, and exiting a lock that is not
                // held would throw again.
                if (_slim.IsReadLockHeld)
                {
                    _slim.ExitReadLock();
                    Logger.Trace("Read lock released");
                }
            }
        }
    }
}
