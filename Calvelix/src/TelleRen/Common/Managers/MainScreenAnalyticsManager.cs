/*
 * Measures how long the antivirus home screen stays visible and reports that time as a screen-view
 * analytics event. When the user moves to the antivirus main router or the app gains focus, a
 * stopwatch starts if the home screen is already showing. Otherwise the manager subscribes to
 * ScreenOpened and starts the stopwatch once the home view model opens. Moving to any other
 * non-modal router, losing focus, hiding, closing or suspending stops the stopwatch and sends the
 * elapsed whole seconds. The stopwatch and the pending subscription are shared state, and every
 * change to them happens under one async lock.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Home.ViewModels;
using Calvelix.Common.PowerProfile.Models;
using Calvelix.Common.Shutdown.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Window.Events;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Routing;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Timing;
using Calvelix.Common.PowerProfile.Events;

namespace TelleRen.Common.Managers;

public class MainScreenAnalyticsManager :
    IHandle<ActiveRouterChanged>,
    IHandle<AppFocusLost>,
    IHandle<AppFocused>,
    IHandle<AppClosed>,
    IHandle<AppHidden>,
    IHandle<PowerStateChanged>,
    IDisposable
{
    private readonly IStopwatch _timer;
    private readonly IAnalyticsController _analyticsController;
    private readonly IGlobalRouter _globalRouter;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Serializes starting, stopping and subscribing, so concurrent handlers cannot interleave on
    /// the stopwatch or the subscription field.
    /// </summary>
    private readonly AsyncLock _lock = new();
    /// <summary>
    /// Pending ScreenOpened subscription, used while waiting for the home screen to open. It is
    /// disposed when timing starts or stops.
    /// </summary>
    private IDisposable? _screenOpenedObservable;

    public MainScreenAnalyticsManager(
        IStopwatch stopwatch,
        IAnalyticsController analyticsController,
        IGlobalRouter globalRouter,
        IEventAggregator eventAggregator)
    {
        _timer = stopwatch;
        _globalRouter = globalRouter;
        _eventAggregator = eventAggregator;
        _analyticsController = analyticsController;
    }

    public void Dispose()
    {
        _screenOpenedObservable?.Dispose();
    }

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        if (message.RouterType == RouterType.AntivirusMain)
        {
            if (IsAntivirusHomeScreenOpen())
            {
                await StartTimer();
            }
            else
            {
                await ObserveScreenOpened();
            }
        }
        else if (message.RouterType == RouterType.Modal)
        {
            // Opening a modal leaves the stopwatch as it is, so time spent in a dialog over the
            // antivirus screen keeps counting.
            return;
        }
        else
        {
            await StopTimerAndSendAnalytics();
        }
    }

    public async Task HandleAsync(AppClosed message, CancellationToken cancellationToken)
    {
        await StopTimerAndSendAnalytics();
    }

    public async Task HandleAsync(AppFocused message, CancellationToken cancellationToken)
    {
        if (IsAntivirusHomeScreenOpen())
        {
            await StartTimer();
        }
        else
        {
            await ObserveScreenOpened();
        }
    }

    public async Task HandleAsync(AppFocusLost message, CancellationToken cancellationToken)
    {
        await StopTimerAndSendAnalytics();
    }

    public async Task HandleAsync(AppHidden message, CancellationToken cancellationToken)
    {
        await StopTimerAndSendAnalytics();
    }

    public async Task HandleAsync(PowerStateChanged message, CancellationToken cancellationToken)
    {
        if (message.State == PowerState.Suspend)
        {
            await StopTimerAndSendAnalytics();
        }
    }

    private async Task ObserveScreenOpened()
    {
        using (await _lock.LockAsync())
        {
            // Any earlier subscription is dropped before a new one is made, so repeated focus or
            // router events leave at most one active.
            DisposeScreenOpenedObservable();
            _screenOpenedObservable = _eventAggregator.Observe<ScreenOpened>()
                .Where(a => a.NewScreen.GetType() == GetAvHomeScreenType())
                .SubscribeSafeAsync(StartTimer);
        }
    }

    private Task StartTimer(ScreenOpened _)
    {
        // Adapter that lets the subscription callback, which receives a ScreenOpened event, call
        // the parameterless StartTimer.
        return StartTimer();
    }

    private bool IsAntivirusHomeScreenOpen()
    {
        // Because && binds tighter than ||, the screen also counts as open when the modal router
        // is active and the previous router was antivirus main.
        return _globalRouter.GetActiveScreenType() == GetAvHomeScreenType() ||
               _globalRouter.IsRouterActive(RouterType.Modal) && _globalRouter.IsPreviousRouter(RouterType.AntivirusMain);
    }

    private static Type GetAvHomeScreenType()
    {
        return typeof(AntivirusHomeViewModel);
    }

    private async Task StartTimer()
    {
        using (await _lock.LockAsync())
        {
            // Once timing has started, waiting for ScreenOpened is no longer needed.
            DisposeScreenOpenedObservable();
            _timer.Start();
        }
    }

    private async Task StopTimerAndSendAnalytics()
    {
        using (await _lock.LockAsync())
        {
            DisposeScreenOpenedObservable();
            var elapsed = _timer.Elapsed;
            // Resetting after the read makes the next start count from zero, and makes a second
            // stop in a row report nothing.
            _timer.Reset();

            // Skips the event when no time was recorded, for example when focus is lost while
            // another screen is active.
            if (elapsed > TimeSpan.Zero)
            {
                // Seconds are truncated: 59.8 seconds is sent as 59, and anything under one second
                // is sent as 0.
                await _analyticsController.TriggerScreenViewEvent("AntivirusMain", null, (int)elapsed.TotalSeconds);
            }
        }
    }

    private void DisposeScreenOpenedObservable()
    {
        _screenOpenedObservable?.Dispose();
    }
}
