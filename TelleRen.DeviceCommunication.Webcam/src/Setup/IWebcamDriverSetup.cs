namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// Installs the webcam filter driver and hooks it into the camera and imaging device classes.
/// AddToRegistries and RemoveFromRegistries switch protection on and off for an installed driver;
/// devices pick the change up only after they restart.
/// </summary>
public interface IWebcamDriverSetup
{
    bool IsInstalled();

    bool Install();

    bool Update();

    bool Uninstall();

    void AddToRegistries();

    void RemoveFromRegistries();
}
