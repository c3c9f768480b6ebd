/*
 * Handles both deep-link requests by calling the registrator with the configured options.
 * Registering passes the app name and executable path, while unregistering passes only the name.
 * Both handlers run synchronously and return an already completed task, so an exception from the
 * registrator reaches the caller of Send.
 */
using MediatR;
using NLog;
using Calvelix.Setup.Options;
using Calvelix.Utilities.Windows.DeepLinks.Registration;

namespace Calvelix.Setup.Commands.Handlers;

public class DeepLinkCommandHandler : IRequestHandler<RegisterDeepLinkProtocol>,
    IRequestHandler<UnregisterDeepLinkProtocol>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IDeepLinksRegistrator _deepLinksRegistrator;
    private readonly DeepLinkProtocolOptions _options;

    public DeepLinkCommandHandler(DeepLinkProtocolOptions options, IDeepLinksRegistrator deepLinksRegistrator)
    {
        _options = options;
        _deepLinksRegistrator = deepLinksRegistrator;
    }

    public Task Handle(RegisterDeepLinkProtocol request, CancellationToken cancellationToken)
    {
        _logger.Info("Registering deep link protocol");

        // AppPath is the Program Files path that ContainerConfig sets, not a value read from
        // configuration.
        _deepLinksRegistrator.Register(_options.AppName, _options.AppPath);

        return Task.CompletedTask;
    }

    public Task Handle(UnregisterDeepLinkProtocol request, CancellationToken cancellationToken)
    {
        _logger.Info("Unregistering deep link protocol");

        _deepLinksRegistrator.Unregister(_options.AppName);

        return Task.CompletedTask;
    }
}
