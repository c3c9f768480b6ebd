/*
 * Tears down VPN-related processes and services by sending a fixed series of commands through the
 * mediator. It first kills the openvpn process, then sends delete, stop and process-kill commands
 * for the WireGuard service and for the main service in turn. Every command goes through
 * SendCommand, which logs any exception to both loggers and swallows it. As a result, one failing
 * step does not block the later ones, and the handler does not throw from them.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class UninstallVpnServicesCommandHandler(ISender sender, IAnalyticsLogger analyticsLogger)
    : IRequestHandler<UninstallVpnServicesCommand>
{
    private const string OpenVpnProcessName = "openvpn";
    private const string CalvelixWireGuardProcessName = "Calvelix.WireguardService";
    private const string CalvelixServiceProcessName = "Calvelix.Service";
    private const string CalvelixServiceName = "Calvelix Service";
    private const string CalvelixWireGuardServiceName = "Calvelix WireGuard";

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(UninstallVpnServicesCommand request, CancellationToken cancellationToken)
    {
        await SendCommand(new KillProcessCommand { ProcessName = OpenVpnProcessName }, cancellationToken);

        await SendCommand(new DeleteServiceCommand { ServiceName = CalvelixWireGuardServiceName }, cancellationToken);
        await SendCommand(new StopServiceCommand { ServiceName = CalvelixWireGuardServiceName },
            cancellationToken);
        await SendCommand(new KillProcessCommand { ProcessName = CalvelixWireGuardProcessName }, cancellationToken);

        await SendCommand(new DeleteServiceCommand { ServiceName = CalvelixServiceName }, cancellationToken);
        await SendCommand(new StopServiceCommand { ServiceName = CalvelixServiceName }, cancellationToken);
        await SendCommand(new KillProcessCommand { ProcessName = CalvelixServiceProcessName }, cancellationToken);
    }

    /// <summary>
    /// The catch here also absorbs exceptions rethrown by the handlers these commands reach, such
    /// as the stop handler's timeout.
    /// </summary>
    private async Task SendCommand(IRequest command, CancellationToken cancellationToken)
    {
        try
        {
            await sender.Send(command, cancellationToken);
        }
        catch (Exception ex)
        {
            analyticsLogger.Error(ex);
            _logger.Error(ex);
        }
    }
}
