/*
 * Keeps a stack of screens whose top is the one shown, and turns each navigation step into close
 * and open notifications. Screens come from the view-model provider by type. Each step changes the
 * stack first, then awaits the closed callback for each removed screen, then the opened step for
 * the new top. The opened step runs the screen's IRoutable hook before the opened callback. Null
 * callbacks are skipped, and callback exceptions are logged and swallowed, so a failing listener
 * does not stop navigation.
 */
using NLog;
using Calvelix.Application;
using Calvelix.Utilities;

namespace Calvelix.Routing;

public class Router : IRouter
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IViewModelProvider _viewModelProvider;
    /// <summary>
    /// The top of the stack is the shown screen; enumerating a Stack goes from top to bottom, which
    /// GoBackToFirst relies on.
    /// </summary>
    private readonly Stack<Caliburn.Micro.Screen> _items = new();
    private readonly Func<ClosedEventArgs, Task> _onScreenClosed;
    private readonly Func<OpenedEventArgs, Task> _onScreenOpened;
    private readonly Func<Task> _onActivated;


    public Router(IViewModelProvider viewModelProvider, Func<OpenedEventArgs, Task> onScreenOpened,
        Func<ClosedEventArgs, Task> onScreenClosed, Func<Task> onActivated)
    {
        _viewModelProvider = viewModelProvider;
        _onScreenOpened = onScreenOpened;
        _onScreenClosed = onScreenClosed;
        _onActivated = onActivated;
    }

    /// <summary>
    /// Null when the stack is empty, which is what the first Open passes on as the previous screen.
    /// </summary>
    public Caliburn.Micro.Screen Opened => _items.Count > 0 ? _items.Peek() : null;
    public int TotalStackedScreens => _items.Count;
    public bool IsEmpty => _items.Count == 0;

    public async Task Activate()
    {
        try
        {
            // A null activation callback makes Activate do nothing; an exception from the callback
            // is logged, not thrown.
            if (_onActivated == null)
            {
                return;
            }

            await _onActivated.Invoke();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Unexpected error while activating router.");
        }
    }

    public async Task Open<T>() where T : Caliburn.Micro.Screen
    {
        var screen = GetAppScreen<T>();

        await Open(screen);
    }

    public async Task Open<T>(params object[] parameters) where T : Caliburn.Micro.Screen
    {
        var screen = GetAppScreen<T>(parameters);

        await Open(screen);
    }

    public async Task Open(Caliburn.Micro.Screen screen)
    {
        // A null screen throws here, before the stack is touched.
        EnsureNotNull(screen);

        // Only the top screen's type is compared. Opening the shown type again does nothing, but a
        // type deeper in the stack is pushed again: with A under B, Open(B) is ignored while
        // Open(A) gives A, B, A.
        if (IsAlreadyOpened(screen.GetType()))
        {
            return;
        }

        // Captured before the push, since Opened afterwards returns the new screen.
        var previousScreen = Opened;

        _items.Push(screen);

        await InvokeOpened(screen, previousScreen);
    }

    public bool IsOpen<T>() where T : Caliburn.Micro.Screen
    {
        // Unlike the check in Open, this searches the whole stack and matches exact types only,
        // not subclasses.
        return _items.Any(a => a.GetType() == typeof(T));
    }

    public async Task GoBack()
    {
        // The last screen is never popped, so on a stack of one or zero nothing changes and no
        // events fire.
        if (_items.Count <= 1)
        {
            return;
        }

        var removedScreen = _items.Pop();

        // The popped screen is reported closed with isGoBack true, then the exposed top is
        // reported opened with the popped screen as previous.
        await InvokeClosed(removedScreen, true);
        await InvokeOpened(Opened, removedScreen);
    }

    public async Task GoBackToFirst()
    {
        if (TotalStackedScreens <= 1)
        {
            return;
        }

        // This is the bottom screen, the first one pushed, and GoBackTo pops until it is on top.
        // With A, then B, then C: C and B are closed, and A is reopened with C as previous.
        var goBackTo = _items.Last();
        await GoBackTo(a => a == goBackTo);
    }

    public async Task StartFrom<T>() where T : Caliburn.Micro.Screen
    {
        await StartFrom(GetAppScreen<T>());
    }

    public async Task StartFrom(Type screenType)
    {
        await StartFrom(GetAppScreen(screenType));
    }

    public async Task StartFrom(Caliburn.Micro.Screen screen)
    {
        // Unlike Open, this does not skip a screen whose type is already shown; it always clears
        // the stack and pushes this one.
        EnsureNotNull(screen);

        // Taken before clearing, so the opened event names the screen that was shown.
        var previousScreen = Opened;
        var openedScreens = _items.PopAll();

        // Each screen PopAll returned is reported closed, in reverse of the order PopAll gave
        // them, before the new screen is pushed.
        foreach (var openedScreen in openedScreens.Reverse())
        {
            await InvokeClosed(openedScreen);
        }

        _items.Push(screen);

        await InvokeOpened(screen, previousScreen);
    }

    public async Task CloseAll()
    {
        // Reports each removed screen closed but reports nothing opened, so Opened stays null
        // until the next Open or StartFrom.
        var openedScreens = _items.PopAll();

        foreach (var openedScreen in openedScreens.Reverse())
        {
            await InvokeClosed(openedScreen);
        }
    }

    private bool IsAlreadyOpened(Type screenType)
    {
        // On an empty stack Opened is null, the comparison is false and the screen is opened.
        return screenType == Opened?.GetType();
    }

    private async Task GoBackTo(Func<Caliburn.Micro.Screen, bool> shouldStopAt)
    {
        var previousScreen = Opened;
        var removedScreens = new List<Caliburn.Micro.Screen>();

        // The target must be in the stack: popping continues until the predicate matches the top
        // screen.
        while (!shouldStopAt(Opened))
        {
            removedScreens.Add(_items.Pop());
        }

        // Close events follow pop order, top screen first. They fire only after every pop, so the
        // stack is already settled when listeners run.
        foreach (var removedScreen in removedScreens)
        {
            await InvokeClosed(removedScreen);
        }

        // The new top is reported opened, with the screen that was on top before the jump as
        // previous.
        await InvokeOpened(Opened, previousScreen);
    }

    private T GetAppScreen<T>() where T : Caliburn.Micro.Screen
    {
        return _viewModelProvider.GetForView<T>();
    }

    private T GetAppScreen<T>(params object[] parameters) where T : Caliburn.Micro.Screen
    {
        return _viewModelProvider.GetForView<T>(parameters);
    }

    private Caliburn.Micro.Screen GetAppScreen(Type screenType)
    {
        return _viewModelProvider.GetForView(screenType);
    }

    private async Task InvokeOpened(Caliburn.Micro.Screen newScreen, Caliburn.Micro.Screen previousScreen)
    {
        try
        {
            // If the IRoutable hook throws, the opened callback is skipped and the error logged.
            await InvokeScreenOpened(newScreen);

            if (_onScreenOpened == null)
            {
                return;
            }

            await _onScreenOpened.Invoke(new OpenedEventArgs(newScreen, previousScreen));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Unexpected error while opening screen.");
        }
    }

    /// <summary>
    /// isGoBack is true only from GoBack; jumps, restarts and CloseAll report false.
    /// </summary>
    private async Task InvokeClosed(Caliburn.Micro.Screen closedScreen, bool isGoBack = false)
    {
        try
        {
            if (_onScreenClosed == null)
            {
                return;
            }

            await _onScreenClosed.Invoke(new ClosedEventArgs(closedScreen, isGoBack));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Unexpected error while closing screen.");
        }
    }

    private static void EnsureNotNull(Caliburn.Micro.Screen screen)
    {
        if (screen == null)
        {
            throw new ArgumentNullException(nameof(screen));
        }
    }

    private static async Task InvokeScreenOpened(Caliburn.Micro.Screen screen)
    {
        // Screens that do not implement IRoutable are passed over.
        if (screen is IRoutable routable)
        {
            await routable.OnScreenOpened();
        }
    }
}
