/*
 * Stops and then deletes the SharkDivert device service by running the sc tool twice under a
 * SYSTEM identity through the process helper. Output lines raised by the helper are appended to a
 * local buffer. The buffer is reset before the delete, so each error message carries only that
 * command's output. A missing service ends the handler silently. A nonzero exit code from either
 * step throws, so a failed stop means the delete is never attempted.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.SystemProcesses;
using System.Security.Principal;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class UninstallCalvelixBypasserCommandHandler(IProcessHelper processHelper, IWindowsServiceProvider serviceProvider)
    : IRequestHandler<UninstallCalvelixBypasserCommand>
{
    private const string BypasserName = "SharkDivert";

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(UninstallCalvelixBypasserCommand request, CancellationToken cancellationToken)
    {
        string output = string.Empty;
        processHelper.DataReceived += o => output += o + Environment.NewLine;

        IWindowsService? service = serviceProvider.GetDeviceService(BypasserName);
        if (service is null)
        {
            return;
        }

        _logger.Info("--- UninstallVpnWfpDriversCommand: Closing Management Event Service driver {Service}", service.ServiceName);

        // The name reported by the service object, not the constant, is what gets passed to sc.
        int result = await processHelper.StartAsClient(new WindowsIdentity("SYSTEM"), "sc",
            "stop " + service.ServiceName, null);

        if (result != 0)
        {
            throw new InvalidOperationException($"Failed to execute stop {service.ServiceName} command: {output}");
        }

        _logger.Info("--- UninstallVpnWfpDriversCommand: Closed Management Event Service driver {Service}", service.ServiceName);

        _logger.Info("--- UninstallVpnWfpDriversCommand: Deleting Management Event Service driver {Service}", service.ServiceName);

        output = string.Empty;

        result = await processHelper.StartAsClient(new WindowsIdentity("SYSTEM"), "sc",
            "delete " + service.ServiceName, null);

        if (result != 0)
        {
            throw new InvalidOperationException($"Failed to execute delete {service.ServiceName} command: {output}");
        }

        _logger.Info("--- UninstallVpnWfpDriversCommand: Management Event Service driver {Service} deleted", service.ServiceName);
    }
}
