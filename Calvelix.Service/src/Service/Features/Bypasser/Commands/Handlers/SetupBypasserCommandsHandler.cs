/*
 * Handles the install command by installing the bypasser and then starting it. It reports the
 * outcome as a BypasserInstallationFinished event whose flag is true only when both steps succeed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.Bypasser.Events;
using Calvelix.Service.Features.Bypasser.Setup;
using ILogger = NLog.ILogger;

namespace Calvelix.Service.Features.Bypasser.Commands.Handlers;

public class SetupBypasserCommandsHandler : IRequestHandler<InstallBypasserCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IBypasserSetup _bypasserSetup;
    private readonly IEventAggregator _eventAggregator;

    public SetupBypasserCommandsHandler(IBypasserSetup bypasserSetup, IEventAggregator eventAggregator)
    {
        _bypasserSetup = bypasserSetup;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(InstallBypasserCommand request, CancellationToken cancellationToken)
    {
        try
        {
            var result = await _bypasserSetup.InstallBypasser();
            if (result.IsFailed)
            {
                // Start is not attempted when installation failed.
                await NotifyBypasserInstallationFinished(false);
                return;
            }
        
            var startServiceResult = await _bypasserSetup.StartBypasser();
            
            // Installation succeeded here, so the reported result depends only on whether the
            // start step succeeded.
            await NotifyBypasserInstallationFinished(startServiceResult.IsSuccess);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to install bypasser");
            await NotifyBypasserInstallationFinished(false);
        }
    }

    private async Task NotifyBypasserInstallationFinished(bool wasSuccess)
    {
        var @event =
            new BypasserInstallationFinished { WasSuccess = wasSuccess };
            
        await _eventAggregator.PublishAsync(@event);
    }
}
