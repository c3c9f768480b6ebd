/*
 * Serializes WebcamRequest objects into the same flat layout the reader parses: a list header,
 * then for each device a device header followed by its access-info records. Requests are grouped
 * by device id, the buffer is sized up front from the group and request counts, and each struct is
 * written at a running offset. The caller owns the returned buffer and must dispose it.
 */
using System.Runtime.InteropServices;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Writers;

public class ProcessWebcamRequestWriter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public static StructurePointer Write(WebcamRequest[] requests)
    {
        // GroupBy keeps device ids in first-seen order, and the requests within a group keep their
        // input order.
        var deviceIdGroups = requests.GroupBy(r => r.DeviceId).ToArray();
        var pointer = CreatePointer(deviceIdGroups.Length, requests.Length);

        // ListSizeBytes records the size of the whole buffer, header included.
        var listHeader = CreateListHeader(deviceIdGroups.Length, pointer.SizeUInt);

        // Write without an offset returns the number of bytes written, which becomes the start of
        // the running offset.
        var offset = pointer.Write(listHeader);
        foreach (var deviceIdGroup in deviceIdGroups)
        {
            var requestsForDevice = deviceIdGroup.ToArray();
            var deviceHeader = CreateDeviceHeader(deviceIdGroup.Key, requestsForDevice.Length);
            offset += pointer.Write(offset, deviceHeader);
            foreach (var request in requestsForDevice)
            {
                var accessInfo = CreateAccessInfo(request);

                offset += pointer.Write(offset, accessInfo);
            }
        }

        // When the sizing is correct the final offset equals the buffer size; a mismatch only logs
        // a warning.
        LogBytesWritten(pointer.SizeUInt, offset);

        return pointer;
    }

    public static void LogBytesWritten(uint pointerSize, int bytesWritten)
    {
        if (bytesWritten != pointerSize)
        {
            _logger.Warn($"Bytes written to pointer {bytesWritten} of {pointerSize}");
        }
        else
        {
            _logger.Info($"Bytes written to pointer {bytesWritten}");
        }
    }

    private static StructurePointer CreatePointer(int totalDevices, int totalRequests)
    {
        // For example, two devices with three requests in total need one list header, two device
        // headers and three access-info records.
        return StructurePointer.OfSize(Marshal.SizeOf<ValvotorControlListHeader>()
                                       + totalDevices * Marshal.SizeOf<ValvotorDeviceAccessInfoListHeader>()
                                       + totalRequests * Marshal.SizeOf<ValvotorAccessInfo>());
    }

    private static ValvotorControlListHeader CreateListHeader(int devicesCount, uint listSizeBytes)
    {
        return new ValvotorControlListHeader
        {
            Type = EValvotorControlListType.TypeControlListHeader,
            DeviceCount = (uint)devicesCount,
            ListSizeBytes = (int)listSizeBytes
        };
    }

    private static ValvotorDeviceAccessInfoListHeader CreateDeviceHeader(ulong deviceId, int accessInfoCount)
    {
        return new ValvotorDeviceAccessInfoListHeader
        {
            Type = EValvotorControlListType.TypeDeviceAccessInfoListHeader,
            DeviceId = deviceId,
            AccessInfoCount = (uint)accessInfoCount
        };
    }

    private static ValvotorAccessInfo CreateAccessInfo(WebcamRequest request)
    {
        return new ValvotorAccessInfo
        {
            Type = EValvotorControlListType.TypeAccessInfo,
            Status = request.Status,
            ProcessId = (uint)request.ProcessId,
            AccessId = request.AccessId
        };
    }
}
