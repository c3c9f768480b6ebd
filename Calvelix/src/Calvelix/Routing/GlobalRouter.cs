/*
 * Keeps one navigation router per router type, each paired with the conductor screen that hosts
 * it, and sends navigation calls to whichever type is active. CreateRouter registers a Router
 * whose open and close callbacks run the caller's handler first, then log and publish ScreenOpened
 * or ScreenClosed. Switching area goes through ChangeActiveRouter. Under an async lock it records
 * the previous type, publishes ActiveRouterChanging, activates the new router, runs the requested
 * open, and closes the old router's screens unless the new type is Modal. ActiveRouterChanged
 * follows once the lock is released. Calls made while no router is registered for the active type
 * do nothing or return null.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Routing;

public class GlobalRouter : IGlobalRouter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Serializes area switches so the previous and active types change together with the
    /// activation and close steps; the plain Open, GoBack and CloseAll methods do not take it.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Keyed by router type; each entry pairs the router with the conductor screen returned by
    /// GetActiveConductorViewModel.
    /// </summary>
    private readonly ConcurrentDictionary<RouterType, (Router Router, Screen Screen)> _routers;
    private readonly IViewModelProvider _viewModelProvider;
    /// <summary>
    /// Holds the enum's default value until the first switch, so the active-router methods only
    /// work if a router was registered for that value.
    /// </summary>
    private RouterType _activeRouterType;
    private RouterType _previousRouterType;

    public GlobalRouter(IViewModelProvider viewModelProvider, IEventAggregator eventAggregator)
    {
        _viewModelProvider = viewModelProvider;
        _eventAggregator = eventAggregator;
        _routers = new ConcurrentDictionary<RouterType, (Router Router, Screen Screen)>();
    }

    /// <summary>
    /// Each wrapped callback awaits the caller's handler before the global log and publish, so the
    /// caller's handling finishes first.
    /// </summary>
    public IRouter CreateRouter(
        RouterType routerType,
        Screen conductorViewModel,
        Func<OpenedEventArgs, Task> onScreenOpened,
        Func<ClosedEventArgs, Task> onScreenClosed,
        Func<Task> onActivate)
    {
        var router = new Router(
            _viewModelProvider,
            async e =>
            {
                await onScreenOpened(e);
                await OnScreenOpened(routerType, e);
            },
            async e =>
            {
                await onScreenClosed(e);
                await OnScreenClosed(e);
            },
            onActivate);
        // Indexer assignment replaces any router and conductor already registered for this type.
        _routers[routerType] = (router, conductorViewModel);
        return router;
    }

    public async Task Open<T>() where T : Screen
    {
        if (TryGetRouter(out var router))
        {
            await router.Open<T>();
        }
    }

    public async Task Open(Screen screen)
    {
        if (TryGetRouter(out var router))
        {
            await router.Open(screen);
        }
    }

    public async Task Open<T>(params object[] parameters) where T : Screen
    {
        if (TryGetRouter(out var router))
        {
            await router.Open<T>(parameters);
        }
    }

    public async Task StartFrom<T>(RouterType routerType) where T : Screen
    {
        await ChangeActiveRouter(routerType, router => router.StartFrom<T>());
    }

    public async Task StartFrom(RouterType routerType, Screen screen)
    {
        await ChangeActiveRouter(routerType, router => router.StartFrom(screen));
    }

    public RouterType GetActiveRouterType()
    {
        return _activeRouterType;
    }

    public RouterType GetPreviousRouterType()
    {
        return _previousRouterType;
    }

    public Screen GetActiveConductorViewModel()
    {
        return _routers.TryGetValue(_activeRouterType, out var value) ? value.Screen : null;
    }

    public async Task GoBack()
    {
        if (TryGetRouter(out var router))
        {
            await router.GoBack();
        }
    }

    /// <summary>
    /// Runs a normal switch, so the router being left becomes the new previous one; calling it
    /// twice toggles between the same two types.
    /// </summary>
    public async Task GoBackToPreviousRouter()
    {
        await SetActiveRouter(_previousRouterType);
    }

    public async Task CloseAll()
    {
        if (TryGetRouter(out var router))
        {
            await router.CloseAll();
        }
    }

    public Type GetActiveScreenType()
    {
        return !TryGetRouter(out var router) ? null : router.Opened?.GetType();
    }

    public async Task GoBackToFirst()
    {
        if (TryGetRouter(out var router))
        {
            await router.GoBackToFirst();
        }
    }

    public async Task SetActiveRouter(RouterType routerType)
    {
        await ChangeActiveRouter(routerType);
    }

    /// <summary>
    /// When the type is already active, it only re-activates that router and publishes no change
    /// events.
    /// </summary>
    public async Task StartFromInitial(RouterType routerType)
    {
        if (IsRouterActive(routerType))
        {
            await ActivateCurrentRouter();
        }
        else
        {
            await ChangeActiveRouter(routerType);
        }
    }

    public bool IsRouterActive(RouterType routerType)
    {
        return _activeRouterType == routerType;
    }

    public bool IsPreviousRouter(RouterType routerType)
    {
        return _previousRouterType == routerType;
    }

    public bool IsOpen<T>() where T : Screen
    {
        return TryGetRouter(out var router) && router.IsOpen<T>();
    }

    public bool IsRootScreenActive<T>() where T : Screen
    {
        // Checks the Global router whatever type is active.
        return _routers.TryGetValue(RouterType.Global, out var value) && value.Router.Opened is T;
    }

    public async Task Open<T>(RouterType routerType) where T : Screen
    {
        await ChangeActiveRouter(routerType, router => router.Open<T>());
    }

    public async Task Open<T>(RouterType routerType, params object[] parameters) where T : Screen
    {
        await ChangeActiveRouter(routerType, router => router.Open<T>(parameters));
    }

    public async Task Open(RouterType routerType, Screen screen)
    {
        await ChangeActiveRouter(routerType, router => router.Open(screen));
    }

    public Screen GetActiveScreen()
    {
        return !TryGetRouter(out var router) ? null : router.Opened;
    }

    private async Task ChangeActiveRouter(RouterType routerType, Func<IRouter, Task> openInCurrentRouter = null)
    {
        using (await _asyncLock.LockAsync())
        {
            // The early return skips ActiveRouterChanged as well, since that publish comes after
            // the using block.
            if (IsRouterActive(routerType))
            {
                await ExecuteWithCurrentRouter(openInCurrentRouter);
                return;
            }
            // Computed before the fields change. Trace Global to Modal: previous becomes Global
            // and Global's screens stay open. Then Modal to Global: this flag is true, so Global
            // is not re-activated, the open still runs, and Modal's screens are closed.
            var isModalToGlobalNavigation = IsRouterActive(RouterType.Modal) && IsPreviousRouter(routerType);
            _previousRouterType = _activeRouterType;
            _activeRouterType = routerType;
            // Raised before the new area is activated or opens a screen, but after it is set, so
            // the shell's handler finds the new area's conductor through GetActiveConductorViewModel.
            await _eventAggregator.PublishOnCurrentThreadAsync(new ActiveRouterChanging
            {
                RouterType = routerType,
            });
            if (!isModalToGlobalNavigation)
            {
                await ActivateCurrentRouter();
            }
            await ExecuteWithCurrentRouter(openInCurrentRouter);
            // Entering Modal leaves the previous router's screens open beneath it; any other
            // target closes the whole stack of the router just left.
            if (_activeRouterType != RouterType.Modal)
            {
                await CloseAllPreviousRouterScreens();
            }
        }
        // Published after the lock is released, and reached only when the active type actually
        // changed.
        await _eventAggregator.PublishOnCurrentThreadAsync(new ActiveRouterChanged
        {
            RouterType = routerType,
        });
    }

    /// <summary>
    /// A null delegate means switch only, with nothing to open.
    /// </summary>
    private async Task ExecuteWithCurrentRouter(Func<IRouter, Task> execute)
    {
        if (execute == null)
        {
            return;
        }

        if (TryGetRouter(out var router))
        {
            await execute(router);
        }
    }

    /// <summary>
    /// Relies on ChangeActiveRouter having already moved the router being left into
    /// _previousRouterType.
    /// </summary>
    private async Task CloseAllPreviousRouterScreens()
    {
        if (_routers.TryGetValue(_previousRouterType, out var value))
        {
            await value.Router.CloseAll();
        }
    }

    private async Task ActivateCurrentRouter()
    {
        if (TryGetRouter(out var router))
        {
            await router.Activate();
        }
    }

    private async Task OnScreenOpened(RouterType routerType, OpenedEventArgs opened)
    {
        // Logs the type captured when the router was created, not the type that is active now.
        _logger.Info($"Opened {routerType}:{opened.NewScreen.GetType().Name}");
        // Screen events go out on the UI thread, while the router change events are published on
        // the current thread.
        await _eventAggregator.PublishOnUIThreadAsync(new ScreenOpened(opened.NewScreen, opened.PreviousScreen));
    }

    private async Task OnScreenClosed(ClosedEventArgs closed)
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ScreenClosed(closed.ClosedScreen, closed.IsGoBack));
    }

    /// <summary>
    /// Looks up the active type at call time and returns false when no router is registered for it.
    /// </summary>
    private bool TryGetRouter(out Router router)
    {
        if (_routers.TryGetValue(_activeRouterType, out var value))
        {
            router = value.Router;
            return true;
        }

        router = null;
        return false;
    }
}
