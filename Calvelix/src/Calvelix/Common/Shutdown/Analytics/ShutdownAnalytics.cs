/*
 * String constants for shutdown analytics: one category and three action names, each equal to its
 * own identifier through nameof, so Diagnostics is "Diagnostics".
 */
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Common.Shutdown.Analytics
{
    public static class ShutdownAnalytics
    {
        public static class Categories
        {
            public const string Exit = nameof(Exit);
        }

        public class Actions
        {
            public const string UpdateManager = nameof(UpdateManager);
            public const string Diagnostics = nameof(Diagnostics);
            public const string TrayPopUp = nameof(TrayPopUp);
        }
    }
}
