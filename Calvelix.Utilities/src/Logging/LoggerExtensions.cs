/*
 * Returns another NLog logger named after the given one plus a fixed suffix, so rules can target
 * that name apart.
 */
using NLog;
using static Calvelix.Utilities.Constants.LoggingConstants;

namespace Calvelix.Utilities.Logging
{
    public static class LoggerExtensions
    {
        public static ILogger WithRepeatedFilter(this ILogger logger)
        {
            return LogManager.GetLogger(logger.Name + RepeatedFilterSuffix);
        }
    }
}
