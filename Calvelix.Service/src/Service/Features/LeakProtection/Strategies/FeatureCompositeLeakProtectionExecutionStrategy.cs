/*
 * Sends each Execute call to one of two strategies. A feature flag is queried through MediatR on
 * every call, so a change to the flag applies from the next call. When
 * "feature_leak_protection_execution_strategy_windows" is enabled, the new strategy runs;
 * otherwise the legacy one runs.
 */
using MediatR;

using Calvelix.Service.Features.FeaturesAvailability.Queries;

namespace Calvelix.Service.Features.LeakProtection.Strategies;

public class FeatureCompositeLeakProtectionExecutionStrategy : ILeakProtectionExecutionStrategy
{
    private readonly IMediator _mediator;
    private readonly ILeakProtectionExecutionStrategy _legacyStrategy;
    private readonly ILeakProtectionExecutionStrategy _newStrategy;

    public FeatureCompositeLeakProtectionExecutionStrategy(
        IMediator mediator,
        ILeakProtectionExecutionStrategy legacyStrategy,
        ILeakProtectionExecutionStrategy newStrategy)
    {
        _mediator = mediator;
        _legacyStrategy = legacyStrategy;
        _newStrategy = newStrategy;
    }

    public async Task Execute(
        Func<CancellationToken, Task> action,
        string errorMessage,
        string analyticsEventName,
        CancellationToken token = default)
    {
        // The flag is read before the action starts, so if the query throws, the action is never
        // run.
        var strategy = await GetStrategy();
        await strategy.Execute(action, errorMessage, analyticsEventName, token);
    }

    private async Task<ILeakProtectionExecutionStrategy> GetStrategy()
    {
        var query = new IsFeatureEnabledQuery
        {
            FeatureName = "feature_leak_protection_execution_strategy_windows"
        };

        var isNewStrategyEnabled = await _mediator.Send(query);

        return isNewStrategyEnabled ? _newStrategy : _legacyStrategy;
    }
}
