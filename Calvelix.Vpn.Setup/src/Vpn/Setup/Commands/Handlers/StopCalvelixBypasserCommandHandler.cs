/*
 * Stops the SharkDivert device service through the service-control helper, but first checks its
 * state. If the provider finds no such device service, or it is not running, the handler logs and
 * returns without sending a command. Unlike the general stop handler, it does not wait for the
 * service to reach the stopped state.
 */
using MediatR;
using NLog;
using Calvelix.Vpn.Setup.Helpers;
using Calvelix.Utilities.OperatingSystem;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class StopCalvelixBypasserCommandHandler(IServiceControllerHelper serviceControllerHelper,
    IWindowsServiceProvider serviceProvider)
    : IRequestHandler<StopCalvelixBypasserCommand>
{
    private const string BypasserName = "SharkDivert";

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(StopCalvelixBypasserCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Fetching CalvelixBypasser state");

        IWindowsService? service = serviceProvider.GetDeviceService(BypasserName);
        if (service == null || !service.IsRunning)
        {
            _logger.Info("CalvelixBypasser stopped");
            return;
        }

        _logger.Info("Stopping CalvelixBypasser");
        await serviceControllerHelper.ExecuteServiceControllerCommand("stop SharkDivert");
        _logger.Info("CalvelixBypasser stopped");
    }
}
