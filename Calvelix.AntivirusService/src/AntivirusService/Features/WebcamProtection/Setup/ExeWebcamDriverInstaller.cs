using System.Diagnostics;
using NLog;
using Calvelix.AntivirusService.Features.WebcamProtection.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Installation;
using Calvelix.Utilities.Security;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Setup;

/// <summary>
/// Installs the webcam protection driver by running the signed setup program with its
/// webcam-protection switch (006 TelleRen.Setup: "--install-webcam-protection").
/// </summary>
public class ExeWebcamDriverInstaller : ProcessInstallerBase, IWebcamDriverInstaller
{
    private const string InstallWebcamProtectionSwitch = "--install-webcam-protection";
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly ExeWebcamDriverInstallationOptions _installOptions;
    private readonly AsyncLock _lock = new();

    public ExeWebcamDriverInstaller(ExeWebcamDriverInstallationOptions installOptions, ICertificateValidator certificateValidator)
        : base(certificateValidator)
    {
        _installOptions = installOptions;
    }

    public async Task<bool> Install()
    {
        // A second call waits for the running installation instead of starting another one.
        using (await _lock.LockAsync())
        {
            try
            {
                // The signature is checked before every run, not once per instance.
                EnsureInstallerIsSigned(_installOptions.InstallerPath);
                await RunProcessAndEnsureSuccessful(new ProcessStartInfo(_installOptions.InstallerPath)
                {
                    Arguments = InstallWebcamProtectionSwitch,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });
                return true;
            }
            catch (Exception ex)
            {
                // Any failure from the signature check or the process ends here and becomes false.
                // No exception reaches the caller.
                _logger.Error(ex, "Failed to install the webcam protection driver");
                return false;
            }
        }
    }
}
