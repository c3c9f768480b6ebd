/*
 * An immutable pair: the app's process name, used to detect a running instance, and the executable
 * path used to start it.
 */
namespace TelleRen.WinShell.Options
{
    public class AppLauncherOptions
    {
        public AppLauncherOptions(string appName, string pathToAppExe)
        {
            AppName = appName;
            PathToAppExe = pathToAppExe;
        }

        public string AppName { get; }
        public string PathToAppExe { get; }
    }
}
