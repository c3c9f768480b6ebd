namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// Lists present devices of a device setup class and turns single devices off and on.
/// </summary>
public interface IDeviceControl
{
    string[] GetPresentDeviceIds(string deviceClassId);

    bool DisableDevice(string deviceId);

    bool EnableDevice(string deviceId);
}
