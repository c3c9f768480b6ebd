namespace Calvelix.Routing;

public class ClosedEventArgs : EventArgs
{
    /// <summary>
    /// Carries the screen that was closed and whether it closed by going back to the screen
    /// before it.
    /// </summary>
    public ClosedEventArgs(Caliburn.Micro.Screen closedScreen, bool isGoBack)
    {
        ClosedScreen = closedScreen;
        IsGoBack = isGoBack;
    }

    public Caliburn.Micro.Screen ClosedScreen { get; }
    public bool IsGoBack { get; }
}
