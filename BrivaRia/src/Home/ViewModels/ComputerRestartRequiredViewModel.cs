/*
 * Dialog model that either closes itself or restarts Windows at once.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace BrivaRia.Home.ViewModels;

public class ComputerRestartRequiredViewModel : AppScreen
{
    public Action CloseAction => async () =>
    {
        await TryCloseAsync();
    };

    /// <summary>
    /// The -r switch restarts the machine and -t 0 sets a zero-second delay, so no countdown or
    /// prompt is shown.
    /// </summary>
    public static void Restart()
    {
        Process.Start("shutdown.exe", "-r -t 0");
    }
}
