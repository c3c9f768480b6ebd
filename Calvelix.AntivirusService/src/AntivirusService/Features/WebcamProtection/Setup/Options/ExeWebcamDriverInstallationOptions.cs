namespace Calvelix.AntivirusService.Features.WebcamProtection.Setup.Options;

/// <summary>
/// Path of the setup program that installs the webcam protection driver, taken as given.
/// </summary>
public class ExeWebcamDriverInstallationOptions
{
    public ExeWebcamDriverInstallationOptions(string installerPath)
    {
        InstallerPath = installerPath;
    }

    public string InstallerPath { get; }
}
