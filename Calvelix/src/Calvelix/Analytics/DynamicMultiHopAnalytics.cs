/*
 * Reports analytics when dynamic multi-hop routing fails to reach its exit location. After
 * SubscribeToEvents attaches the handler to the exit-location observer, only state changes with
 * ConnectToExitFailed send events, and every other state is ignored.
 */
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.SoftwareDefinedNetwork;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

public class DynamicMultiHopAnalytics
{
    private readonly IAnalyticsController _analyticsController;
    private readonly IExitLocationStateObserver _exitLocationStateObserver;

    public DynamicMultiHopAnalytics(
        IAnalyticsController analyticsController,
        IExitLocationStateObserver exitLocationStateObserver
    )
    {
        _analyticsController = analyticsController;
        _exitLocationStateObserver = exitLocationStateObserver;
    }

    public void SubscribeToEvents()
    {
        // Each call attaches the handler again, so calling this twice would report every failure
        // twice.
        _exitLocationStateObserver.StateChanged += OnExitLocationStateChanged;
    }

    private void OnExitLocationStateChanged(object? _, ExitLocationStateChangedEventArgs newState)
    {
        if (newState.MultiHopState != MultiHopState.ConnectToExitFailed) return;

        // The handler is synchronous, so both sends are passed to Forget instead of awaited. The
        // first event carries the exit connection name as its label, and the second has none.
        _analyticsController.TriggerDynamicMultiHopVpnStateEvent(
                "ExitLocationDown",
                newState.ExitConnectionName)
            .Forget();

        _analyticsController.TriggerVpnStateEvent(
                "ExitLocationDownId")
            .Forget();
    }
}
