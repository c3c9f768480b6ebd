using NLog;
using TelleRen.DeviceCommunication.Webcam.Exceptions;

namespace TelleRen.DeviceCommunication.Webcam.Management;

public class DeviceControl : IDeviceControl
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The list comes back as one buffer of NUL-separated IDs ending in an empty string.
    /// </summary>
    public string[] GetPresentDeviceIds(string deviceClassId)
    {
        const ECMGetDeviceIDListFlags flags = ECMGetDeviceIDListFlags.Class | ECMGetDeviceIDListFlags.Present;

        uint length = 0;
        // The size is in chars and includes the terminating NULs, so the buffer below needs no
        // extra room.
        EnsureSucceeded(DeviceNativeMethods.CM_Get_Device_ID_List_SizeW(ref length, deviceClassId, flags),
            "CM_Get_Device_ID_List_SizeW");

        // If a device arrives between the two calls, the list may no longer fit; the second call
        // then fails and throws.
        var buffer = new char[length];
        EnsureSucceeded(DeviceNativeMethods.CM_Get_Device_ID_ListW(deviceClassId, buffer, length, flags),
            "CM_Get_Device_ID_ListW");

        // RemoveEmptyEntries drops the final empty string, so a class with no present devices
        // gives an empty array.
        return new string(buffer).Split('\0', StringSplitOptions.RemoveEmptyEntries);
    }

    public bool DisableDevice(string deviceId)
    {
        // A device that cannot be located counts as a failed disable; the cause is already logged.
        return LocateDevice(deviceId) is { } devInst
               && Succeeded(DeviceNativeMethods.CM_Disable_DevNode(devInst, ECMDisableDevNodeFlags.UiNotOk),
                   $"CM_Disable_DevNode {deviceId}");
    }

    public bool EnableDevice(string deviceId)
    {
        return LocateDevice(deviceId) is { } devInst
               && Succeeded(DeviceNativeMethods.CM_Enable_DevNode(devInst), $"CM_Enable_DevNode {deviceId}");
    }

    /// <summary>
    /// Null when the ID is not found; Normal does not locate devices that are not attached.
    /// </summary>
    private static uint? LocateDevice(string deviceId)
    {
        uint devInst = 0;
        var result = DeviceNativeMethods.CM_Locate_DevNodeW(ref devInst, deviceId, ECMLocateDevNodeFlags.Normal);
        return Succeeded(result, $"CM_Locate_DevNodeW {deviceId}") ? devInst : null;
    }

    private static bool Succeeded(EConfigRet result, string operation)
    {
        if (result == EConfigRet.Success)
        {
            return true;
        }

        _logger.Warn($"{operation} failed with {result}");
        return false;
    }

    /// <summary>
    /// Succeeded logs first, so a failure shows up both as a warning and as the exception message.
    /// </summary>
    private static void EnsureSucceeded(EConfigRet result, string operation)
    {
        if (!Succeeded(result, operation))
        {
            throw new WebcamDeviceException($"{operation} failed with {result}");
        }
    }
}
