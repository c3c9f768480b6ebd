namespace Calvelix.Logging.LogProviders
{
    using System;

    /// <summary>
    /// Writes through NLog, which the service references, so it is always available.
    /// </summary>
    internal class NLogLogger : ILogProvider
    {
        public static bool IsLoggerAvailable() => true;

        public Logger GetLogger(string name)
        {
            var logger = NLog.LogManager.GetLogger(name);
            return (logLevel, messageFunc, exception, formatParameters) =>
            {
                // This depends on LogLevel ordinals 0 to 5 lining up with NLog's Trace to Fatal.
                var level = NLog.LogLevel.FromOrdinal((int)logLevel);
                if (messageFunc == null)
                {
                    return logger.IsEnabled(level);
                }

                logger.Log(level, exception, messageFunc());
                return true;
            };
        }

        /// <summary>
        /// The returned scope must be disposed to pop this state.
        /// </summary>
        public IDisposable OpenNestedContext(string message) => NLog.ScopeContext.PushNestedState(message);

        /// <summary>
        /// The destructure flag is ignored here.
        /// </summary>
        public IDisposable OpenMappedContext(string key, object value, bool destructure = false) => NLog.ScopeContext.PushProperty(key, value);
    }
}
