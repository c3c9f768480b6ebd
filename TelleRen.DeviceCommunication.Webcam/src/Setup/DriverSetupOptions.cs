namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// Where the driver package's INF file lies; it names the package for install, update and
/// uninstall.
/// </summary>
public class DriverSetupOptions
{
    public DriverSetupOptions(string driverInfPath)
    {
        DriverInfPath = driverInfPath;
    }

    public string DriverInfPath { get; }
}
