/*
 * Talks to the webcam driver through its device object: it opens the device, blocks on an IOCTL
 * until the driver signals a change, and reads or posts the list of webcam access requests.
 * Reading takes two IOCTL calls: the first fetches only the list header to learn the total size,
 * and the second fills a buffer of that size for ProcessWebcamRequestReader to parse. Posting
 * serializes the requests with ProcessWebcamRequestWriter and sends the buffer as input. Every
 * failed IOCTL surfaces as an exception.
 */
using System;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Handles;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Readers;
using TelleRen.DeviceCommunication.Webcam.Driver.Writers;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public class WebcamDriverControl : IWebcamDriverControl
    {
        private readonly ProcessWebcamRequestReader _requestReader = new ProcessWebcamRequestReader();
        private readonly ProcessWebcamRequestWriter _requestWriter = new ProcessWebcamRequestWriter();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public IFileHandle Create()
        {
            // No access rights are requested, and read and write sharing let other opens coexist.
            // If the open fails, the wrapped handle is invalid, so IsConnected is false and later
            // calls throw UnusableHandleException.
            return new SafeFileHandleWrapper(WebcamDriverNativeMethods.CreateFileW("\\\\.\\valvotor",
                0, EFileShare.Read | EFileShare.Write,
                IntPtr.Zero,
                ECreationDisposition.OpenExisting, 0, IntPtr.Zero));
        }

        public bool Cancel(IFileHandle handle)
        {
            // A null OVERLAPPED pointer cancels all pending I/O this process issued on the handle,
            // including a wait blocked on another thread. A false result also covers having
            // nothing to cancel.
            return WebcamDriverNativeMethods.CancelIoEx(handle.EnsureOpenedHandle(), IntPtr.Zero);
        }

        public void WaitForRequestChanges(IFileHandle handle)
        {
            // A synchronous call with no buffers that returns only when the driver completes it; a
            // cancelled or failed call ends as WaitInterrupted.
            if (!WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(), EIOControlCode.IoctlValvotorGetSignal,
                    IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero))
            {
                throw new WaitInterrupted();
            }
        }

        public WebcamRequest[] GetRequests(IFileHandle handle)
        {
            var header = GetListHeader(handle);

            switch (header)
            {
                case null:
                    Logger.Warn($"Failed to get WebcamRequestList header");
                    throw CreateOperationException();

                case ValvotorControlListHeader value:
                    Logger.Info($"Get WebcamRequest {value.Type} Header with: Devices {value.DeviceCount} Bytes {value.ListSizeBytes}");
                    break;
            }

            // The null case has already thrown, so header holds a value here.
            var bytesNeeded = header.Value.ListSizeBytes;

            var pointer = StructurePointer.OfSize(bytesNeeded);

            try
            {
                if (!TryGetList(handle, pointer))
                {
                    Logger.Warn($"Failed to collect requests. (request count - {pointer.Size})");
                    throw CreateOperationException();
                }

                return _requestReader.Read(pointer);
            }
            finally
            {
                pointer?.Dispose();
            }
        }

        public void SetRequests(IFileHandle handle, WebcamRequest[] requests)
        {
            using var pointer = _requestWriter.Write(requests);

            if (!TrySetDeviceList(handle, pointer))
            {
                Logger.Warn("Failed to set WebcamRequest");
                throw CreateOperationException();
            }
        }

        private static ValvotorControlListHeader? GetListHeader(IFileHandle handle)
        {
            using var pointer = StructurePointer.OfSize<ValvotorControlListHeader>();

            // The output buffer is only header-sized, so this first call fetches just the header;
            // a failure gives null instead of an exception.
            return TryGetList(handle, pointer) ? pointer.GetValue<ValvotorControlListHeader>() : null;
        }

        private static bool TryGetList(IFileHandle handle, StructurePointer pointer)
        {
            return WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(), EIOControlCode.IoctlValvotorGetList, IntPtr.Zero, 0,
                pointer.Pointer,
                pointer.Size, IntPtr.Zero, IntPtr.Zero);
        }

        private static bool TrySetDeviceList(IFileHandle handle, StructurePointer pointer)
        {
            return WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(), EIOControlCode.IoctlValvotorPostList, pointer.Pointer,
                pointer.Size,
                IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);
        }

        private static DriverOperationFailedException CreateOperationException() => new DriverOperationFailedException();
    }
}
