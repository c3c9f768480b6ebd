/*
 * Stops a running app by signalling a named event it may listen on, then kills any processes left
 * with the given name; it can also start the app again from its path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NLog;
using BrivaRia.Exceptions;

namespace BrivaRia.Managers.Reset;

public class AppManager
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// OpenExisting finds the event only if the app created it under exactly this name.
    /// </summary>
    private const string UniqShutdownEventName = "Calvelix.calvelix.com : ab7df9eb-2752-4664-a73c-5849060c687b";

    public void AppShutdown(string appName)
    {
        AskToClose(UniqShutdownEventName);

        var processes = Process.GetProcessesByName(appName);

        // The first process that cannot be killed ends the loop with a DiagnosticsException, so
        // any processes after it are left running.
        foreach (var app in processes)
        {
            try
            {
                app.Kill();
            }
            catch (InvalidOperationException e)
            {
                Logger.Error(e, $"Could not shutdown application {appName}");
                throw new DiagnosticsException("Could not shut down application", e);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Logger.Error(e, $"Could not shut down application {appName}, that is already being closed");
                throw new DiagnosticsException("Something went wrong while trying to shut down application", e);
            }
        }
    }

    public void AppStart(string appName)
    {
        Process.Start(appName);
        Logger.Info("Starting application " + appName);
    }

    private void AskToClose(string uniqShutdownEventName)
    {
        try
        {
            // If no event with this name exists, OpenExisting throws
            // WaitHandleCannotBeOpenedException, which is ignored, and no wait happens.
            EventWaitHandle.OpenExisting(uniqShutdownEventName).Set();
            // Gives the app one second to exit on its own before AppShutdown looks up the
            // processes left to kill.
            Thread.Sleep(1000);
        }
        catch (WaitHandleCannotBeOpenedException)
        {
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Logger.Warn(e, "Couldn't ask to close application, will continue to kill if any left");
        }
    }
}
