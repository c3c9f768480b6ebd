namespace TelleRen.DeviceCommunication.Webcam.Management;

public interface IWebcamDeviceManager
{
    bool HasWebcamDevices();

    /// <summary>
    /// Turns every camera and imaging device off and on again, so each reloads its filter
    /// drivers; true only when every device came back.
    /// </summary>
    bool RestartAllWebcams();
}
