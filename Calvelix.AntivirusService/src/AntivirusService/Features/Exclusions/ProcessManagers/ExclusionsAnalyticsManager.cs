/*
 * Turns failures to add or remove a web exclusion in the antivirus engine into analytics error
 * reports. The class subscribes itself to the event aggregator when it is constructed. Both
 * failure events go through one private method, which logs the exception with the exclusion's URL
 * and type as properties.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Features.Exclusions.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.Exclusions.ProcessManagers;

public class ExclusionsAnalyticsManager : IHandle<WebExclusionAddToAntivirusEngineFailed>,
    IHandle<WebExclusionRemoveFromAntivirusEngineFailed>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public ExclusionsAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(WebExclusionAddToAntivirusEngineFailed message, CancellationToken cancellationToken)
    {
        SendExclusionError(message.Exception, message.Url, message.ExclusionType);
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebExclusionRemoveFromAntivirusEngineFailed message, CancellationToken cancellationToken)
    {
        SendExclusionError(message.Exception, message.Url, message.ExclusionType);
        return Task.CompletedTask;
    }

    private void SendExclusionError(Exception exception, string url, WebExclusionType type)
    {
        // The type enum is sent as its name through ToString, so both properties are strings.
        _analyticsLogger.Error(exception, new PropertyDictionary
        {
            { "WebExclusionUrl", url },
            { "WebExclusionType", type.ToString() }
        });
    }
}
