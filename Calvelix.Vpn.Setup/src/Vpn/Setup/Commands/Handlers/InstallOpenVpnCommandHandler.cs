/*
 * Runs the executable at TapCtlExePath through PowerShell with the install command argument, and
 * gathers stdout and stderr into one buffer. A non-zero exit code logs that buffer as an error and
 * throws with the full command line; on success the buffer is only logged at debug level.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Setup.Options;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class InstallOpenVpnCommandHandler : IRequestHandler<InstallOpenVpnCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessHelper                _processHelper;
    private readonly VpnServiceInstallationOptions _options;

    public InstallOpenVpnCommandHandler(IProcessHelper processHelper, VpnServiceInstallationOptions options)
    {
        _processHelper = processHelper;
        _options = options;
    }

    public async Task Handle(InstallOpenVpnCommand request, CancellationToken cancellationToken)
    {
        string path = _options.TapCtlExePath;
        // The call operator "&" runs the path as a command; the path is quoted so that a base
        // directory with spaces stays one argument.
        string arguments = $"& '{path}' {Constants.InstallOpenVpnCommand}";
        string output = string.Empty;
        void AdditionalOutput(string o)
        {
            output += o + Environment.NewLine;
        };
        _logger.Debug(path);
        var result = await _processHelper.RunProcess("powershell.exe", arguments, AdditionalOutput, (_, error) => AdditionalOutput(error));

        // Only exit code 0 counts as success here, unlike the sc-based installers, which also
        // accept 1073.
        if (result != 0)
        {
            _logger.Error(output);
            throw new InvalidOperationException($"Command powershell.exe {arguments} returned non-zero exit code {result}");
        }

        _logger.Debug(output);
    }
}
