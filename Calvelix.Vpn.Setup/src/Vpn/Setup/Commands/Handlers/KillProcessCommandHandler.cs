/*
 * Stops processes with the requested name by delegating to KillProcessByName, logging before the
 * call and after it completes. Any exception from the helper reaches the sender without the second
 * log line.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class KillProcessCommandHandler : IRequestHandler<KillProcessCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessHelper _processHelper;

    public KillProcessCommandHandler(IProcessHelper processHelper)
    {
        _processHelper = processHelper;
    }

    public async Task Handle(KillProcessCommand request, CancellationToken cancellationToken)
    {
        _logger.Info($"Killing {request.ProcessName} process");
        await _processHelper.KillProcessByName(request.ProcessName);
        _logger.Info($"{request.ProcessName} process removed");
    }
}
