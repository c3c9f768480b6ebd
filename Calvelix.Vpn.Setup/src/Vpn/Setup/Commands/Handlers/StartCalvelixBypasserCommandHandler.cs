/*
 * Starts the bypasser by passing a service-control start command for the SharkDivert service to
 * the helper, logging before and after; the request and token are unused.
 */
using MediatR;
using NLog;
using Calvelix.Vpn.Setup.Helpers;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class StartCalvelixBypasserCommandHandler(IServiceControllerHelper serviceControllerHelper) : IRequestHandler<StartCalvelixBypasserCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(StartCalvelixBypasserCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Starting CalvelixBypasser");
        await serviceControllerHelper.ExecuteServiceControllerCommand("start SharkDivert");
        _logger.Info("CalvelixBypasser started");
    }
}
