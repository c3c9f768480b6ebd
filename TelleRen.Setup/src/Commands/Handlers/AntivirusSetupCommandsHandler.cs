/*
 * Carries out four MediatR setup commands for an antivirus service by starting an external
 * process. Install runs the service executable path from options with the argument "install",
 * while start, stop and delete pass the matching verb and the service name to sc.exe. All four go
 * through one private helper that collects the process's standard and error output into a single
 * string and logs it only on a non-zero exit code.
 */
using MediatR;
using NLog;
using TelleRen.Setup.Commands;
using TelleRen.Setup.Options;
using Calvelix.Utilities.SystemProcesses;

namespace TelleRen.Setup.Commands.Handlers;

public class AntivirusSetupCommandsHandler : IRequestHandler<InstallAntivirusServiceCommand>,
    IRequestHandler<StartAntivirusServiceCommand>,
    IRequestHandler<UninstallAntivirusServiceCommand>,
    IRequestHandler<StopAntivirusServiceCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IProcessHelper _processHelper;
    private readonly AntivirusServiceInstallationOptions _options;

    public AntivirusSetupCommandsHandler(IProcessHelper processHelper, AntivirusServiceInstallationOptions options)
    {
        _processHelper = processHelper;
        _options = options;
    }

    public async Task Handle(InstallAntivirusServiceCommand request, CancellationToken cancellationToken)
    {
        // Installation is done by the service's own executable rather than by sc.exe, which only
        // manages a service that is already registered.
        await RunAntivirusServiceProcess(_options.AntivirusServiceExePath, $"install");
    }

    public async Task Handle(StartAntivirusServiceCommand request, CancellationToken cancellationToken)
    {
        await RunAntivirusServiceProcess("sc.exe", $"start \"Calvelix Antivirus\"");
    }

    public async Task Handle(StopAntivirusServiceCommand request, CancellationToken cancellationToken)
    {
        await RunAntivirusServiceProcess("sc.exe", $"stop \"Calvelix Antivirus\"");
    }

    public async Task Handle(UninstallAntivirusServiceCommand request, CancellationToken cancellationToken)
    {
        await RunAntivirusServiceProcess("sc.exe", $"delete \"Calvelix Antivirus\"");
    }

    private async Task RunAntivirusServiceProcess(string executablePath, string arguments)
    {
        // Both output callbacks append to this local string, so the standard and error lines end
        // up in one text.
        var output = "";

        var exitCode = await _processHelper.RunProcess(executablePath, arguments,
            outputLogger: o => output += o + Environment.NewLine,
            errorLogger: (e, message) => output += message + Environment.NewLine);


        // A non-zero exit code is only logged here; the method still completes normally and the
        // command does not throw.
        if (exitCode != 0)
        {
            _logger.Error($"Exit code received: {exitCode}");
            _logger.Error($"Output: {output}");
        }

        _logger.Info("Antivirus service operation completed successfully");
    }
}
