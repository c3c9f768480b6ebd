using NLog;

namespace TelleRen.DeviceCommunication.Webcam.Management;

/// <summary>
/// Webcams are the present devices of the camera and imaging device classes.
/// </summary>
public class WebcamDeviceManager : IWebcamDeviceManager
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private static readonly string[] WebcamDeviceClassIds = [DeviceClassIds.Camera, DeviceClassIds.Image];

    private readonly IDeviceControl _deviceControl;

    public WebcamDeviceManager(IDeviceControl deviceControl)
    {
        _deviceControl = deviceControl;
    }

    public bool HasWebcamDevices()
    {
        return GetWebcamDeviceIds().Any();
    }

    /// <summary>
    /// Every device is tried even after one fails; a device that could not be turned off is not
    /// turned on again.
    /// </summary>
    public bool RestartAllWebcams()
    {
        var allRestarted = true;
        foreach (var deviceId in GetWebcamDeviceIds())
        {
            var restarted = _deviceControl.DisableDevice(deviceId) && _deviceControl.EnableDevice(deviceId);
            _logger.Info($"Restart of {deviceId}: {restarted}");
            allRestarted &= restarted;
        }

        return allRestarted;
    }

    private string[] GetWebcamDeviceIds()
    {
        return WebcamDeviceClassIds.SelectMany(_deviceControl.GetPresentDeviceIds).Distinct().ToArray();
    }
}
