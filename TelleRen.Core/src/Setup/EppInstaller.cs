using System.Diagnostics;
using System.IO;
using NLog;
using TelleRen.Core.Contracts.Setup;
using TelleRen.Core.Contracts.Setup.Models;
using TelleRen.Core.EndPointProtection;
using TelleRen.Core.EndPointProtection.Service;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;

namespace TelleRen.Core.Setup;

/// <summary>
/// Installs or repairs the engine with its signed installer: the installer's certificate is checked
/// first, then the installer runs quietly with the licence, the installer options and a generated
/// configuration, and its exit code is the result.
/// </summary>
public class EppInstaller : IAntivirusInstaller
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IEppServiceDetector _serviceDetector;
    private readonly IInstallerConfigurationGenerator _configurationGenerator;
    private readonly IProcessStarter _processStarter;
    private readonly IDalrotiaCertificateValidator _certificateValidator;
    private readonly EppInstallerOptions _options;

    public EppInstaller(
        IEppServiceDetector serviceDetector,
        IInstallerConfigurationGenerator configurationGenerator,
        IProcessStarter processStarter,
        IDalrotiaCertificateValidator certificateValidator,
        EppInstallerOptions options)
    {
        _serviceDetector = serviceDetector;
        _configurationGenerator = configurationGenerator;
        _processStarter = processStarter;
        _certificateValidator = certificateValidator;
        _options = options;
    }

    /// <summary>
    /// An installed service whose installation directory is gone needs a repair.
    /// </summary>
    public InstallationStatus GetInstallationStatus()
    {
        if (!_serviceDetector.ServiceExists())
        {
            return InstallationStatus.NotInstalled;
        }

        // RepairRequired means the service is registered but the installation directory is
        // missing.
        return Directory.Exists(_options.InstallationDirectoryPath)
            ? InstallationStatus.Installed
            : InstallationStatus.RepairRequired;
    }

    public Task<InstallationResult> Install(string installerPath, string licensePath)
    {
        return RunInstaller(installerPath, licensePath, isRepair: false);
    }

    public Task<InstallationResult> Repair(string installerPath, string licensePath)
    {
        return RunInstaller(installerPath, licensePath, isRepair: true);
    }

    private async Task<InstallationResult> RunInstaller(string installerPath, string licensePath, bool isRepair)
    {
        try
        {
            // A failed check ends the run before the configuration is written or any process is
            // started.
            await _certificateValidator.EnsureValid(installerPath);
        }
        catch (Exception exception)
        {
            _logger.Error(exception, $"Installer {installerPath} is not signed as expected");
            return InstallationResult.ErrorCertificateValidationFailed;
        }

        // GetFullPath comes first so that a relative or bare installer name still yields a
        // directory. The configuration is written next to the installer.
        var configPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(installerPath))!, "installer-configuration.json");
        await _configurationGenerator.GenerateConfig(configPath, _options.TrustedProcesses, _options.ProtectedDirectories);

        // ArgumentList quotes each entry on its own, so a path or URL containing spaces stays one
        // argument.
        var startInfo = new ProcessStartInfo(installerPath) { UseShellExecute = false };
        startInfo.ArgumentList.Add(isRepair ? "/repair" : "/install");
        startInfo.ArgumentList.Add("/quiet");
        startInfo.ArgumentList.Add($"LICENSE={licensePath}");
        startInfo.ArgumentList.Add($"CONFIG={configPath}");
        startInfo.ArgumentList.Add($"INSTALLDIR={_options.InstallationDirectoryPath}");
        startInfo.ArgumentList.Add($"APPDATADIR={_options.AppDataDirectoryPath}");
        startInfo.ArgumentList.Add($"SERVICENAME={_options.ServiceName}");
        startInfo.ArgumentList.Add($"UPDATESERVER={_options.UpdateServerUrl}");
        startInfo.ArgumentList.Add($"PROXY={_options.ProxyUrl}");
        startInfo.ArgumentList.Add($"WSCAPPNAME={_options.WscAppName}");
        startInfo.ArgumentList.Add($"UIAPP={_options.UiAppPath}");
        startInfo.ArgumentList.Add($"CACAPP={_options.CacAppPath}");

        var exitCode = 0;
        // TryStart hands back the exit code, so it waits for the installer to exit. Task.Run keeps
        // that wait off the caller's thread.
        var started = await Task.Run(() => _processStarter.TryStart(startInfo, out exitCode));
        if (!started)
        {
            return InstallationResult.ErrorUnknown;
        }

        // Exit codes are read as InstallationResult values. A code with no matching member becomes
        // ErrorUnknown.
        return Enum.IsDefined(typeof(InstallationResult), exitCode) ? (InstallationResult)exitCode : InstallationResult.ErrorUnknown;
    }
}
