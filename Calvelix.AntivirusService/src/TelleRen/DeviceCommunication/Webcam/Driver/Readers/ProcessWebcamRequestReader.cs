/*
 * Parses a driver buffer into webcam requests. The buffer holds a control list header with a
 * device count. For each device it then holds an access info list header, followed by that many
 * access info records, back to back. The pointer is advanced past each structure as it is read.
 * Each structure's type tag is checked, so an unexpected layout raises RequestReadException
 * instead of yielding requests.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using System;
using System.Collections.Generic;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Readers
{
    public class ProcessWebcamRequestReader
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public WebcamRequest[] Read(StructurePointer pointer)
        {
            Logger.Info($"Received {pointer.Size} bytes");

            // An empty buffer yields an empty array before any header is read.
            if (pointer.Size == 0)
            {
                Logger.Warn("No requests");
                return Array.Empty<WebcamRequest>();
            }

            var header = pointer.GetValue<ValvotorControlListHeader>();

            ValidateControlListType(EValvotorControlListType.TypeControlListHeader, header.Type);

            // A correctly typed header with zero devices also yields an empty array; the writer
            // produces such a buffer for an empty request list.
            if (header.DeviceCount == 0)
            {
                Logger.Warn("No devices");
                return Array.Empty<WebcamRequest>();
            }

            // Move to first device (after the header)
            pointer = pointer.OffsetBy<ValvotorControlListHeader>();

            var webcamRequests = new List<WebcamRequest>();

            // For each device with requests
            for (var deviceIndex = 0; deviceIndex < header.DeviceCount; ++deviceIndex)
            {
                var deviceInfoHeader = pointer.GetValue<ValvotorDeviceAccessInfoListHeader>();
                ValidateControlListType(EValvotorControlListType.TypeDeviceAccessInfoListHeader, deviceInfoHeader.Type);

                // Move to first request of the device (after the header)
                pointer = pointer.OffsetBy<ValvotorDeviceAccessInfoListHeader>();

                // For each request for the device
                for (var requestIndex = 0; requestIndex < deviceInfoHeader.AccessInfoCount; ++requestIndex)
                {
                    var accessInfo = pointer.GetValue<ValvotorAccessInfo>();
                    ValidateControlListType(EValvotorControlListType.TypeAccessInfo, accessInfo.Type);

                    webcamRequests.Add(ParseWebcamRequest(deviceInfoHeader, accessInfo));

                    // Move to next request (after the header)
                    pointer = pointer.OffsetBy<ValvotorAccessInfo>();
                }
            }

            return webcamRequests.ToArray();
        }

        /// <summary>
        /// The device id comes from the enclosing device list header and the request id from the
        /// record's access id. The record's unsigned process id is cast to int.
        /// </summary>
        private static WebcamRequest ParseWebcamRequest(ValvotorDeviceAccessInfoListHeader accessInfoHeader,
            ValvotorAccessInfo accessInfo)
        {
            return new WebcamRequest(accessInfo.AccessId, accessInfoHeader.DeviceId, (int) accessInfo.ProcessId,
                accessInfo.Status);
        }

        private static void ValidateControlListType(EValvotorControlListType expected, EValvotorControlListType actual)
        {
            if (expected != actual)
                throw new RequestReadException($"Expected list type {expected}, but received {actual}");
        }
    }
}
