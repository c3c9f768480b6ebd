/*
 * Event data for the router's opened callback: the screen now on top and the one it replaced,
 * which may be null.
 */
namespace Calvelix.Routing;

public class OpenedEventArgs : EventArgs
{
    public OpenedEventArgs(Caliburn.Micro.Screen newScreen, Caliburn.Micro.Screen previousScreen)
    {
        NewScreen = newScreen;
        PreviousScreen = previousScreen;
    }

    public Caliburn.Micro.Screen NewScreen { get; }
    public Caliburn.Micro.Screen PreviousScreen { get; }
}
