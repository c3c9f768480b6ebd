/*
 * Serializes webcam requests into a driver buffer in the layout the reader parses. Requests are
 * grouped by device id. A buffer is allocated at exactly the size of one control header, one list
 * header per device and one record per request. The structures are then written back to back while
 * a running offset tracks the next write position. Finally the offset is compared with the
 * allocated size and the result is logged.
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
        private const uint ControlListHeaderType = 11;
        private const uint DeviceAccessInfoListHeaderType = 23;
        private const uint AccessInfoType = 58;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public StructurePointer Write(WebcamRequest[] requests)
        {
            // GroupBy keeps the order in which device ids first appear, and each group keeps its
            // requests' original order. An empty array gives no groups, so only a control header
            // with a device count of zero is written.
            var requestGroupsForProcess = requests.GroupBy(request => request.DeviceId).ToArray();

            // Example: 3 requests on 2 devices allocate one control header, plus 2 device headers,
            // plus 3 access records.
            var pointer = CalculatePointerSize(requestGroupsForProcess.Length, requests.Length);
            // The control header goes at the start, and the byte count returned becomes the offset
            // for the first device header.
            var bytesWritten = pointer.Write(CreateControlListHeader(requestGroupsForProcess.Length, pointer.Size));

            foreach (var requestGroup in requestGroupsForProcess)
            {
                // The group is materialized once, so its length can go into the device header
                // before its records are written.
                var group = requestGroup.ToArray();
                var info = CreateDeviceInfoListHeader(requestGroup.Key, group.Length);

                bytesWritten += pointer.Write(bytesWritten, info);
                foreach (var request in group)
                {
                    var accessInfo = CreateAccessInfoListHeader(request);
                    bytesWritten += pointer.Write(bytesWritten, accessInfo);
                }
            }

            LogBytesWritten(pointer.Size, bytesWritten);

            return pointer;
        }

        private static StructurePointer CalculatePointerSize(int deviceCount, int accessInfoCount)
        {
            return StructurePointer.OfSize(
                Marshal.SizeOf<ValvotorControlListHeader>() +
                deviceCount * Marshal.SizeOf<ValvotorDeviceAccessInfoListHeader>() +
                accessInfoCount * Marshal.SizeOf<ValvotorAccessInfo>());
        }

        /// <summary>
        /// ListSizeBytes records the whole buffer size, header included, cast to int.
        /// </summary>
        private static ValvotorControlListHeader CreateControlListHeader(int devices, uint listSizeBytes)
        {
            return new ValvotorControlListHeader
            {
                DeviceCount = (uint) devices,
                Type = (EValvotorControlListType) ControlListHeaderType,
                ListSizeBytes = (int) listSizeBytes
            };
        }

        private static ValvotorDeviceAccessInfoListHeader CreateDeviceInfoListHeader(ulong deviceId, int accessInfoCount)
        {
            return new ValvotorDeviceAccessInfoListHeader
            {
                DeviceId = deviceId,
                Type = (EValvotorControlListType) DeviceAccessInfoListHeaderType,
                AccessInfoCount = (uint) accessInfoCount
            };
        }

        private static ValvotorAccessInfo CreateAccessInfoListHeader(WebcamRequest request)
        {
            return new ValvotorAccessInfo
            {
                Status = request.Status,
                ProcessId = (uint) request.ProcessId,
                Type = (EValvotorControlListType) AccessInfoType,
                AccessId = request.RequestId
            };
        }

        /// <summary>
        /// A mismatch means the size calculation and the written structures disagree. It is only
        /// logged, and Write still returns the buffer.
        /// </summary>
        public static void LogBytesWritten(uint pointerSize, int bytesWritten)
        {
            if (bytesWritten != pointerSize)
            {
                Logger.Warn($"Written {bytesWritten} bytes instead of {pointerSize}");   
                return;
            }
            
            Logger.Info($"Commit {bytesWritten} bytes");
        }
    }
}
