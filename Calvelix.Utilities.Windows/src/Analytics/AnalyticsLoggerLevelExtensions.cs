using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Analytics;

/// <summary>
/// Both methods send the text as the single "Message" property, with the level as the event name.
/// </summary>
public static class AnalyticsLoggerLevelExtensions
{
    public static void LogInfo(this IAnalyticsLogger logger, string message) =>
        logger.Event("Info", new Dictionary<string, string> { ["Message"] = message });

    public static void LogWarning(this IAnalyticsLogger logger, string message) =>
        logger.Event("Warning", new Dictionary<string, string> { ["Message"] = message });
}
