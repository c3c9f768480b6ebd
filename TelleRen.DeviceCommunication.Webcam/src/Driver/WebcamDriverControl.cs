/*
 * Wraps the Valvotor device handle and its IOCTLs: opening the device, blocking until the request
 * list changes, cancelling that wait, reading the list and posting an updated list back. A read
 * takes two calls with the same IOCTL. The first goes into a header-sized buffer to learn the full
 * list size, and the second into a buffer of that size, which ProcessWebcamRequestReader parses.
 * Each distinct device then gets one hardware-id lookup, and the results are joined into
 * WebcamRequest objects. Failed reads and writes raise DriverOperationFailedException.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Driver.Readers;
using TelleRen.DeviceCommunication.Webcam.Driver.Writers;
using TelleRen.DeviceCommunication.Webcam.Handles;

namespace TelleRen.DeviceCommunication.Webcam.Driver;

public class WebcamDriverControl : IWebcamDriverControl
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public IFileHandle Create()
    {
        // Opens the existing device object with zero desired access and shared read and write, and
        // passes the handle to the wrapper unchecked.
        return new SafeFileHandleWrapper(
            WebcamDriverNativeMethods.CreateFileW(
                "\\\\.\\Valvotor",
                0,
                EFileShare.Read | EFileShare.Write,
                IntPtr.Zero,
                ECreationDisposition.OpenExisting,
                0,
                IntPtr.Zero
            )
        );
    }

    public bool Cancel(IFileHandle handle)
    {
        // Cancels all pending I/O on the handle from any thread of the process, so a blocked
        // WaitForRequestChanges returns false and throws WaitInterrupted.
        return WebcamDriverNativeMethods.CancelIoEx(handle.EnsureOpenedHandle(), IntPtr.Zero);
    }

    public void WaitForRequestChanges(IFileHandle handle)
    {
        // Blocks until the driver completes the signal IOCTL; no data flows in either direction.
        var result = WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(),
            EIOControlCode.IoctlValvotorGetSignal,
            IntPtr.Zero, 0,
            IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);

        if (!result)
        {
            throw new WaitInterrupted();
        }
    }

    public WebcamRequest[] GetRequests(IFileHandle handle)
    {
        var header = ReadListHeader(handle);
        if (header is null)
        {
            _logger.Warn("Failed to read list header");
            throw DriverOperationFailed();
        }

        _logger.Info(
            $"List header type: {header.Value.Type}, device count: {header.Value.DeviceCount}, list size: {header.Value.ListSizeBytes}");

        (ulong accessId, ulong deviceId, int processId, EValvotorAccessStatus status)[] requests;
        // The list buffer is released right after parsing, which is fine because the tuples hold
        // plain values that outlive it.
        using (var buffer = StructurePointer.OfSize(header.Value.ListSizeBytes))
        {
            if (!ReadRequestsList(handle, buffer))
            {
                _logger.Warn($"Failed to read list of size {buffer.SizeUInt}");
                throw DriverOperationFailed();
            }

            requests = ProcessWebcamRequestReader.Read(buffer) ?? [];
        }

        return CreateWebcamRequests(handle, requests);
    }

    public void SetRequests(IFileHandle handle, WebcamRequest[] requests)
    {
        using var buffer = ProcessWebcamRequestWriter.Write(requests);
        if (!WriteRequestsList(handle, buffer))
        {
            _logger.Warn("Failed to write requests");
            throw DriverOperationFailed();
        }
    }

    private static WebcamRequest[] CreateWebcamRequests(IFileHandle handle,
        (ulong accessId, ulong deviceId, int processId, EValvotorAccessStatus status)[] webcamRequestDetails)
    {
        // Because the device ids are made distinct, two requests on one device cost only one
        // hardware-id lookup.
        var deviceIds = webcamRequestDetails.Select(r => r.deviceId).Distinct();
        var hardwareIds = GetHardwareIds(handle, deviceIds);
        return webcamRequestDetails.Select(r =>
        {
            // A failed lookup was stored as null, so that request carries a null hardware id.
            hardwareIds.TryGetValue(r.deviceId, out var hardwareId);
            return new WebcamRequest(r.accessId, r.deviceId, hardwareId, r.processId, r.status);
        }).ToArray();
    }

    private static string? GetHardwareId(IFileHandle handle, ulong deviceId)
    {
        // Any exception while reading the hardware id is swallowed, so one device cannot fail the
        // whole list.
        try
        {
            return DeviceDetailsReader.ReadHardwareId(handle, deviceId);
        }
        catch
        {
            return null;
        }
    }

    private static Dictionary<ulong, string?> GetHardwareIds(IFileHandle handle, IEnumerable<ulong> deviceIds)
    {
        return deviceIds
            .Select(deviceId => (deviceId, hardwareId: GetHardwareId(handle, deviceId)))
            .ToDictionary(e => e.deviceId, e => e.hardwareId);
    }

    private static ValvotorControlListHeader? ReadListHeader(IFileHandle handle)
    {
        // A header-sized buffer is passed to the list IOCTL; if the call reports failure, null is
        // returned and GetRequests throws.
        using var pointer = StructurePointer.OfSize<ValvotorControlListHeader>();
        if (!ReadRequestsList(handle, pointer))
        {
            return null;
        }

        return pointer.GetValue<ValvotorControlListHeader>();
    }

    private static bool ReadRequestsList(IFileHandle handle, StructurePointer pointer)
    {
        return WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(),
            EIOControlCode.IoctlValvotorGetList,
            IntPtr.Zero, 0,
            pointer.Pointer, pointer.SizeUInt, IntPtr.Zero, IntPtr.Zero);
    }

    private static bool WriteRequestsList(IFileHandle handle, StructurePointer pointer)
    {
        return WebcamDriverNativeMethods.DeviceIoControl(handle.EnsureOpenedHandle(),
            EIOControlCode.IoctlValvotorPostList,
            pointer.Pointer, pointer.SizeUInt,
            IntPtr.Zero, 0, IntPtr.Zero, IntPtr.Zero);
    }

    private static DriverOperationFailedException DriverOperationFailed()
    {
        return new DriverOperationFailedException();
    }
}
