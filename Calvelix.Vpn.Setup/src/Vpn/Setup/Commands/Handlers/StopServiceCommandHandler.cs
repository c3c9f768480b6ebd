/*
 * Stops a named Windows service and waits up to five seconds for it to reach the stopped state. A
 * missing or non-running service is treated as already stopped, and the handler returns early
 * without sending a command.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Vpn.Setup.Helpers;
using System.ServiceProcess;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class StopServiceCommandHandler(IServiceControllerHelper serviceControllerHelper, IWindowsServiceProvider serviceProvider)
    : IRequestHandler<StopServiceCommand>
{
    private const int TimeOutInSeconds = 5;

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public async Task Handle(StopServiceCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Fetching {request.ServiceName} state");

        IWindowsService? service = serviceProvider.GetService(request.ServiceName);
        if (service == null || !service.IsRunning)
        {
            _logger.Info($"{request.ServiceName} not running");
            return;
        }

        _logger.Info($"Stopping {request.ServiceName}");
        await serviceControllerHelper.ExecuteServiceControllerCommand($"stop \"{request.ServiceName}\"");

        try
        {
            await service.WaitUntilStopped(TimeSpan.FromSeconds(TimeOutInSeconds));
        }
        catch (System.ServiceProcess.TimeoutException ex)
        {
            _logger.Error($"Service failed to stop in {TimeOutInSeconds}s", ex);
            throw;
        }
        catch (InvalidOperationException ex)
        {
            _logger.Info(ex);
        }

        _logger.Info($"{request.ServiceName} stopped");
    }
}
