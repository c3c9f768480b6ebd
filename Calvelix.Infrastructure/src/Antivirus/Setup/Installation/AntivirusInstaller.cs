/*
 * Runs the antivirus installer executable with elevation to install or uninstall the antivirus
 * service. Every run first checks the installer file's certificate. If the check fails, the
 * installer is never launched and FailureInvalidInstaller is returned. Otherwise the process exit
 * code goes through InstallResultMapper.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public class AntivirusInstaller : IAntivirusInstaller
{
    private const string InstallServiceCommand = "--install-antivirus-service";
    private const string StartServiceCommand = "--start-antivirus-service";
    private const string UninstallServiceCommand = "--uninstall-antivirus-service";
    private const string StopServiceCommand = "--stop-antivirus-service";

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly ICertificateValidator _certificateValidator;
    private readonly IProcessStarter _processStarter;
    private readonly AntivirusServiceInstallationOptions _options;

    public AntivirusInstaller(ICertificateValidator certificateValidator, IProcessStarter processStarter, AntivirusServiceInstallationOptions options)
    {
        _certificateValidator = certificateValidator;
        _processStarter = processStarter;
        _options = options;
    }

    public async Task<ServiceInstallationResult> InstallAntivirus()
    {
        return await RunSetupCommand(CreateServiceInstallationCommand());
    }

    public async Task UninstallAntivirus()
    {
        // The uninstall result, including an invalid-installer outcome, is discarded.
        await RunSetupCommand($"commands:\"{UninstallServiceCommand} {StopServiceCommand}\"");
    }

    /// <summary>
    /// The method is not async, so everything runs on the caller's thread and the result is wrapped
    /// in an already completed task.
    /// </summary>
    private Task<ServiceInstallationResult> RunSetupCommand(string command)
    {
        if (!IsInstallerValid())
        {
            return Task.FromResult(ServiceInstallationResult.FailureInvalidInstaller);
        }

        var startAvInstallerInfo = CreateProcessStartInfo(command);
        // The success flag from TryStart is ignored. Only the exit code it outputs decides the
        // result.
        _processStarter.TryStart(startAvInstallerInfo, out var exitCode);
        _logger.Info($"Antivirus {command} finished with result {exitCode}");

        return Task.FromResult(InstallResultMapper.Map(exitCode));
    }

    private bool IsInstallerValid()
    {
        return _certificateValidator.ValidateFile(_options.InstallerPath);
    }

    private static string CreateServiceInstallationCommand()
    {
        // It is important to pass to arguments in the single string because otherwise only the first is executed
        return $"commands:\"{InstallServiceCommand} {StartServiceCommand}\"";
    }

    /// <summary>
    /// The runas verb needs UseShellExecute set to true, and together they ask Windows to run the
    /// installer elevated.
    /// </summary>
    private ProcessStartInfo CreateProcessStartInfo(string command)
    {
        return new ProcessStartInfo
        {
            FileName = _options.InstallerPath,
            Arguments = command,
            UseShellExecute = true,
            CreateNoWindow = true,
            Verb = "runas",
        };
    }
}
