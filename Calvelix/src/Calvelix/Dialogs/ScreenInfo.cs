using System.Windows;

namespace Calvelix.Dialogs;

/// <summary>
/// Size of the screen the app shows its dialogs on (the primary screen's work area).
/// </summary>
public static class ScreenInfo
{
    public static double GetCurrentScreenHeight() => SystemParameters.WorkArea.Height;
}
