/*
 * Serializes webcam requests into the flat buffer the driver reads: one control-list header, then
 * for each device a device header followed by that device's access entries. Requests are grouped
 * by device id, keeping the order in which ids first appear and the order of requests within each
 * device. The buffer is sized exactly before writing, and the running offset is compared with that
 * size at the end.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Writers
{
    public class ProcessWebcamRequestWriter
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public StructurePointer Write(WebcamRequest[] requests)
        {
            var grouped = requests.GroupBy(it => it.DeviceId).ToArray();

            // Example: three requests on two devices need one control header, two device headers
            // and three access entries. An empty array yields just a control header with a device
            // count of zero.
            var pointer = Alloc(grouped.Length, requests.Length);

            var controlListHeader = CreateControlListHeader(grouped.Length, pointer.Size);

            // Write returns the bytes it used, so offset always points just past the last
            // structure written.
            var offset = pointer.Write(controlListHeader);

            foreach (var grouping in grouped)
            {
                var array = grouping.ToArray();

                var accessInfoListHeader = CreateDeviceAccessInfoListHeader(grouping.Key, array.Length);

                offset += pointer.Write(offset,
                    accessInfoListHeader);

                foreach (var request in array)
                {
                    var access = CreateValvotorAccessInfo(request);

                    offset += pointer.Write(offset, access);
                }
            }

            LogBytesWritten(pointer.Size, offset);

            return pointer;
        }

        private static StructurePointer Alloc(int groupCount, int requestCount)
        {
            return StructurePointer.OfSize(
            Marshal.SizeOf<ValvotorControlListHeader>() +
            groupCount * Marshal.SizeOf<ValvotorDeviceAccessInfoListHeader>() +
            requestCount * Marshal.SizeOf<ValvotorAccessInfo>());
        }

        /// <summary>
        /// ListSizeBytes records the size of the whole buffer, headers included.
        /// </summary>
        private static ValvotorControlListHeader CreateControlListHeader(int deviceCount, uint bytesCount)
        {
            return new ValvotorControlListHeader
            {
                Type = EValvotorControlListType.ValvotorControlListType_DeviceAccessInfo,
                DeviceCount = (uint)deviceCount,
                ListSizeBytes = (int)bytesCount
            };
        }

        private static ValvotorDeviceAccessInfoListHeader CreateDeviceAccessInfoListHeader(ulong deviceId, int requestCount)
        {
            return new ValvotorDeviceAccessInfoListHeader
            {
                Type = EValvotorControlListType.ValvotorControlListType_AccessInfo,
                DeviceId = deviceId,
                AccessInfoCount = (uint)requestCount,
            };
        }

        private static ValvotorAccessInfo CreateValvotorAccessInfo(WebcamRequest request)
        {
            return new ValvotorAccessInfo
            {
                Type = EValvotorControlListType.ValvotorControlListType_Base,
                AccessId = request.RequestId,
                ProcessId = (uint)request.ProcessId,
                Status = request.Status
            };
        }

        public static void LogBytesWritten(uint pointerSize, int bytesWritten)
        {
            // A mismatch is only logged; the buffer is still returned to the caller.
            if (bytesWritten != pointerSize)
                Logger.Warn($"Mismatched bytes difference of {bytesWritten} between written and allocated {pointerSize}.");
            else
                Logger.Info($"Written {bytesWritten} bytes");
        }
    }
}
