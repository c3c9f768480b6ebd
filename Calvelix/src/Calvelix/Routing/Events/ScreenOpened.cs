/*
 * Pairs a newly opened screen with the one shown before it; both are fixed at construction.
 */
namespace Calvelix.Routing.Events;

public class ScreenOpened
{
    public ScreenOpened(Caliburn.Micro.Screen newScreen, Caliburn.Micro.Screen previousScreen)
    {
        NewScreen = newScreen;
        PreviousScreen = previousScreen;
    }

    public Caliburn.Micro.Screen NewScreen { get; }
    public Caliburn.Micro.Screen PreviousScreen { get; }
}
