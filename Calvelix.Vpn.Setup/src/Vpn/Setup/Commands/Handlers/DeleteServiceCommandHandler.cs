/*
 * Removes a named Windows service. The handler first asks the service provider whether the service
 * exists, and only if it does runs the service-controller delete command for it. A missing service
 * therefore ends the request quietly instead of failing.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Vpn.Setup.Helpers;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class DeleteServiceCommandHandler : IRequestHandler<DeleteServiceCommand>
{
    private static readonly ILogger  _logger = LogManager.GetCurrentClassLogger();
    private readonly IServiceControllerHelper _serviceControllerHelper;
    private readonly IWindowsServiceProvider  _serviceProvider;

    public DeleteServiceCommandHandler(IServiceControllerHelper serviceControllerHelper, IWindowsServiceProvider serviceProvider)
    {
        _serviceControllerHelper = serviceControllerHelper;
        _serviceProvider         = serviceProvider;
    }

    public async Task Handle(DeleteServiceCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Fetching {request.ServiceName} state");

        // A null lookup means nothing is installed under that name, so returning here makes a
        // repeated delete harmless.
        if (_serviceProvider.GetService(request.ServiceName) is null)
        {
            _logger.Info($"{request.ServiceName} not found");
            return;
        }

        _logger.Info($"Deleting {request.ServiceName}");
        await _serviceControllerHelper.ExecuteServiceControllerCommand($"delete \"{request.ServiceName}\"");
        _logger.Info($"{request.ServiceName} marked for deletion");
    }
}
