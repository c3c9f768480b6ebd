/*
 * Adapts a SafeFileHandle to IFileHandle, rejecting the handle once it is closed or invalid and
 * closing it without letting a Close failure escape.
 */
using Microsoft.Win32.SafeHandles;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Handles.Exceptions;
using System;

namespace TelleRen.DeviceCommunication.Webcam.Handles
{
    public class SafeFileHandleWrapper : IFileHandle
    {
        private readonly SafeFileHandle _handle;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public SafeFileHandleWrapper(SafeFileHandle handle)
        {
            _handle = handle;
        }

        public bool IsConnected => !_handle.IsClosed && !_handle.IsInvalid;

        public SafeFileHandle EnsureOpenedHandle()
        {
            // Closed is checked first, so a handle that is both closed and invalid is reported as
            // closed.
            if (_handle.IsClosed)
                throw new UnusableHandleException("Given handle was closed.");

            if (_handle.IsInvalid)
                throw new UnusableHandleException("Given handle is invalid.");

            return _handle;
        }

        public void TryClose()
        {
            try
            {
                _handle.Close();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to close handle.");
            }
            finally
            {
                // Dispose runs even after a failed Close, and a failure in Dispose itself is not
                // caught.
                _handle.Dispose();
            }
        }
    }
}
