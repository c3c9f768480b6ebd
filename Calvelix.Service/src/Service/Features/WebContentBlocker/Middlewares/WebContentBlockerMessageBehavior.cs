/*
 * Gates every web content blocker feature command behind an experiment. The MediatR request
 * continues to its handler only when the stored experiment's variant is B.
 */
using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.FeatureAvailability;
using ILogger = NLog.ILogger;
using LogManager = NLog.LogManager;

namespace Calvelix.Service.Features.WebContentBlocker.Middlewares;

public class WebContentBlockerMessageBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : IWebContentBlockerFeatureCommand
{
    private readonly IExperimentRepository _experimentRepository;
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public WebContentBlockerMessageBehavior(IExperimentRepository experimentRepository)
    {
        _experimentRepository = experimentRepository;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
        var experiment = await _experimentRepository
            .GetExperiment("feature_web_content_blocker_windows");

        // The comparison ignores case, so "b" also enables the feature. A missing experiment or
        // variant gives null, which never equals B, so the feature stays off.
        var isFeatureEnabled = string.Equals(experiment?.Variant, "B", StringComparison.OrdinalIgnoreCase);

        if (isFeatureEnabled)
        {
            return await next();
        }

        _logger.Warn($"Not handling request of type {typeof(TRequest).Name}. Web content blocker is disabled");
        // Skipped requests return Unit. The double cast succeeds only when TResponse is Unit or
        // object, and throws InvalidCastException otherwise.
        return (TResponse) (object) Unit.Value;
    }
}
