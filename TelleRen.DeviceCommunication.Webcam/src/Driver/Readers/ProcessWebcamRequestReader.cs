/*
 * Parses the driver's flat request list into tuples of access id, device id, process id and
 * status. The buffer starts with a list header that gives the device count. For each device there
 * follows a device header and then its access-info records, all laid out back to back, and the
 * pointer advances by each struct's size as it is read. Every record's Type tag is checked, and a
 * mismatch stops parsing with a RequestReadException.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Readers;

public class ProcessWebcamRequestReader
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public static (ulong accessId, ulong deviceId, int processId, EValvotorAccessStatus status)[] Read(
        StructurePointer pointer)
    {
        _logger.Info($"Reading pointer with size: {pointer.SizeUInt}");
        // An empty buffer or a list with no devices yields an empty array rather than an error.
        if (pointer.SizeUInt == 0)
        {
            _logger.Warn("Pointer size is 0");
            return [];
        }

        var header = pointer.GetValue<ValvotorControlListHeader>();

        EnsureTypesAreSame(EValvotorControlListType.TypeControlListHeader, header.Type);

        if (header.DeviceCount == 0)
        {
            _logger.Warn("No devices");
            return [];
        }

        pointer = pointer.OffsetBy<ValvotorControlListHeader>();

        var requests = new List<(ulong accessId, ulong deviceId, int processId, EValvotorAccessStatus status)>();

        for (var i = 0; i < header.DeviceCount; i++)
        {
            var deviceHeader = pointer.GetValue<ValvotorDeviceAccessInfoListHeader>();
            EnsureTypesAreSame(EValvotorControlListType.TypeDeviceAccessInfoListHeader, deviceHeader.Type);

            pointer = pointer.OffsetBy<ValvotorDeviceAccessInfoListHeader>();

            // An AccessInfoCount of 0 leaves the pointer on the next device header.
            for (var j = 0; j < deviceHeader.AccessInfoCount; j++)
            {
                var accessInfo = pointer.GetValue<ValvotorAccessInfo>();
                EnsureTypesAreSame(EValvotorControlListType.TypeAccessInfo, accessInfo.Type);

                requests.Add(CreateWebcamRequest(deviceHeader, accessInfo));

                pointer = pointer.OffsetBy<ValvotorAccessInfo>();
            }
        }

        return requests.ToArray();
    }

    private static (ulong accessId, ulong deviceId, int processId, EValvotorAccessStatus status) CreateWebcamRequest(
        ValvotorDeviceAccessInfoListHeader deviceHeader,
        ValvotorAccessInfo accessInfo)
    {
        // The unsigned process id is cast to int because WebcamRequest stores it that way.
        return (accessInfo.AccessId, deviceHeader.DeviceId, (int)accessInfo.ProcessId, accessInfo.Status);
    }

    private static void EnsureTypesAreSame(EValvotorControlListType expectedType, EValvotorControlListType actualType)
    {
        if (expectedType != actualType)
        {
            throw new RequestReadException($"Expected type {expectedType} but was {actualType}");
        }
    }
}
