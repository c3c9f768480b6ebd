/*
 * Runs the executable at options.TapCtlExePath under a SYSTEM identity with the delete arguments
 * from Constants, collecting its output lines through the process helper's event. A nonzero exit
 * code throws with the collected output; on success, the output is logged.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.Vpn.Setup.Options;
using System.Security.Principal;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class UninstallOpenVpnCommandHandler(IProcessHelper processHelper, VpnServiceInstallationOptions options)
    : IRequestHandler<UninstallOpenVpnCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(UninstallOpenVpnCommand request, CancellationToken cancellationToken)
    {
        string output = string.Empty;
        processHelper.DataReceived += o => output += o + Environment.NewLine;

        var result = await processHelper.StartAsClient(new WindowsIdentity("SYSTEM"),
            options.TapCtlExePath, Constants.UninstallOpenVpnCommand, null);

        if (result != 0)
        {
            throw new Exception($"Failed to execute command: {output}");
        }

        _logger.Info("Installed OpenVPN successfully with output: {output}", output);
    }
}
