/*
 * Builds a diagnostic string from the entry assembly's version and a user id. A value given after
 * --appdata on the command line takes precedence over the caller's userIdFromApp.
 */
using System;
using System.Linq;
using System.Reflection;
using NLog;

namespace BrivaRia.Managers.Diagnostics
{
    public class CalvelixInfoManager
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public string GetCalvelixInfo(string userIdFromApp)
        {
            Log.Info(@"In GetVersion()");
            var args = Environment.GetCommandLineArgs();
            var assemblyVersion = Assembly.GetEntryAssembly().GetName().Version;

            // The flag counts only when it is not the last argument. For example, with app.exe
            // --appdata u7 the flag is at index 1, so u7 is used. A trailing --appdata falls back
            // to userIdFromApp.
            var appDataFlagFound = args.Any(x => x == "--appdata") && Array.IndexOf(args, "--appdata") < args.Length - 1;
            var userId = appDataFlagFound
                ? args[Array.IndexOf(args, args.FirstOrDefault(x => x == "--appdata")) + 1]
                : userIdFromApp;

            return $@"{assemblyVersion} - ({userId})";
        }
    }
}
