/*
 * Carries a closed screen and whether a back step closed it; IsGoBack defaults to false.
 */
namespace Calvelix.Routing.Events;

public class ScreenClosed
{
    public ScreenClosed(Caliburn.Micro.Screen closedScreen, bool isGoBack = false)
    {
        ClosedScreen = closedScreen;
        IsGoBack = isGoBack;
    }

    public Caliburn.Micro.Screen ClosedScreen { get; }
    public bool IsGoBack { get; }
}
