/*
 * Starts the service named Calvelix Service through the service-control helper, logging before and
 * after. The name is quoted in the command because it contains a space; the request and token are
 * unused.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Vpn.Setup.Helpers;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class StartCalvelixServiceCommandHandler(IServiceControllerHelper serviceControllerHelper) : IRequestHandler<StartCalvelixServiceCommand>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(StartCalvelixServiceCommand request, CancellationToken cancellationToken)
    {
        _logger.Info("Starting Calvelix Service");
        await serviceControllerHelper.ExecuteServiceControllerCommand("start \"Calvelix Service\"");
        _logger.Info("Calvelix Service started");
    }
}
