using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.AntivirusService.Features.InternetAvailability.Checkers;
using Calvelix.AntivirusService.Features.Update.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.Update.Managers;

/// <summary>
/// Sends one analytics event per failed definition update, with the reason and whether the
/// internet was reachable, so failures caused by a missing connection can be told apart.
/// </summary>
public class UpdateAnalyticsManager : IHandle<UpdateCompleted>
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IInternetAvailabilityChecker _internetAvailabilityChecker;

    public UpdateAnalyticsManager(
        IAnalyticsLogger analyticsLogger,
        IInternetAvailabilityChecker internetAvailabilityChecker,
        IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;
        _internetAvailabilityChecker = internetAvailabilityChecker;

        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(UpdateCompleted message, CancellationToken cancellationToken)
    {
        if (message.Result != UpdaterResult.Error)
        {
            return;
        }

        var isInternetAvailable = await _internetAvailabilityChecker.IsInternetAvailable();
        _analyticsLogger.Event("Av_Update_Failed", new PropertyDictionary
        {
            { "Reason", message.FailureReason.ToString() },
            { "UpdateBySystem", message.UpdateBySystem.ToString() },
            { "IsInternetAvailable", isInternetAvailable.ToString() }
        });
    }
}
