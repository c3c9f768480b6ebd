/*
 * Adds NLog rules for one logger name pattern: an optional console rule in debug, a filtered rule
 * to the main target, then a final catch-all rule that ends routing for those names.
 */
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Targets;
using Calvelix.Utilities.Environments;

namespace Calvelix.Utilities.Logging
{
    public static class LoggingConfigurationExtensions
    {
        public static void AddNamedLoggerRules(this LoggingConfiguration configuration, string loggerNamePattern, Target logTarget,
                                               LogLevel logLevel, IEnvironmentNameProvider environmentNameProvider, params Filter[] filters)
        {
            // Passes a null console target, so no console rule is added.
            AddNamedLoggerRules(configuration, loggerNamePattern, logTarget,null, logLevel, environmentNameProvider, filters);
        }
        public static void AddNamedLoggerRules(this LoggingConfiguration configuration, string loggerNamePattern, Target logTarget,
                                               Target consoleTarget, LogLevel logLevel, IEnvironmentNameProvider environmentNameProvider, params Filter[] filters)
        {
            // The console rule gets none of the filters and is added only in debug when a console
            // target is given.
            if (environmentNameProvider.IsDebug && consoleTarget != null)
            {
                configuration.LoggingRules.Add(new LoggingRule(loggerNamePattern, logLevel, consoleTarget));
            }
            var rule = new LoggingRule(loggerNamePattern, logLevel, logTarget);
            AddFilters(rule, filters);

            configuration.LoggingRules.Add(rule);

            // Its place last matters: rules run in order, so the rules above still write, while
            // this Trace-level rule to a NullTarget with Final set keeps any later rule in the
            // configuration from getting events of matching loggers.
            configuration.LoggingRules.Add(new LoggingRule(loggerNamePattern, LogLevel.Trace, new NullTarget()) { Final = true });
        }

        private static void AddFilters(LoggingRule loggingRule, Filter[] filters)
        {
            foreach (var filter in filters)
            {
                loggingRule.Filters.Add(filter);
            }
        }
    }
}
