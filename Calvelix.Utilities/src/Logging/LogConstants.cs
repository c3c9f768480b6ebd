/*
 * Holds shared logger and filter name strings used for logging configuration.
 */
namespace Calvelix.Utilities.Logging;

public static class LogConstants
{
    public const string RepeatedFilterName = "RepeatedFilter";

    public const string FeatureStatusLoggerName = "FeatureStatus";
}
