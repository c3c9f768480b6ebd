/*
 * Pairs an installer path with a driver INF path, both set once through the constructor.
 */
namespace Calvelix.AntivirusService.WebcamProtection.Setup.Options;

public class ExeWebcamDriverInstallationOptions
{
    public ExeWebcamDriverInstallationOptions(string installerPath, string driverInfPath)
    {
        InstallerPath = installerPath;
        DriverInfPath = driverInfPath;
    }

    public string InstallerPath { get; }

    public string DriverInfPath { get; }
}
