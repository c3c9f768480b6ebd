namespace Calvelix.Logging.LogProviders
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Writes through log4net when a log4net assembly of the provider's version range is loaded.
    /// log4net is not referenced, so it is reached by reflection.
    /// </summary>
    internal abstract class Log4NetLogProviderBase : ILogProvider
    {
        /// <summary>
        /// Looked up once when the instance is created. If log4net loads later, this instance still
        /// throws on GetLogger.
        /// </summary>
        private readonly Type logManagerType = FindLogManagerType();

        protected static Type FindLogManagerType() => Type.GetType("log4net.LogManager, log4net");

        protected static bool IsVersionAvailable(Version minimum, Version below)
        {
            var type = FindLogManagerType();
            var version = type?.Assembly.GetName().Version;
            // The ranges are half-open, so a version matches exactly one provider. Example: 1.2.10
            // is legacy, while 1.2.11 and 2.0 go to Log4NetLogProvider.
            return version != null && version >= minimum && version < below;
        }

        public Logger GetLogger(string name)
        {
            if (this.logManagerType == null)
            {
                throw new LibLogException("log4net is not loaded.");
            }

            // The logger is resolved once per name, but the level methods and properties below are
            // looked up again on every call.
            var log = this.logManagerType.GetMethod("GetLogger", new[] { typeof(string) }).Invoke(null, new object[] { name });
            var logType = log.GetType();
            return (logLevel, messageFunc, exception, formatParameters) =>
            {
                // log4net has no Trace level: it is written at Debug.
                var levelName = logLevel == LogLevel.Trace ? "Debug" : logLevel.ToString();
                if (messageFunc == null)
                {
                    // The level name must match log4net's members. Example: Info reads
                    // IsInfoEnabled and writes through Info.
                    return (bool)logType.GetProperty("Is" + levelName + "Enabled").GetValue(log);
                }

                logType.GetMethod(levelName, new[] { typeof(object), typeof(Exception) }).Invoke(log, new object[] { messageFunc(), exception });
                return true;
            };
        }

        /// <summary>
        /// Contexts are not supported here. Both methods return an object whose Dispose does
        /// nothing.
        /// </summary>
        public IDisposable OpenNestedContext(string message) => new NoContext();

        public IDisposable OpenMappedContext(string key, object value, bool destructure = false) => new NoContext();

        private sealed class NoContext : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    internal class LegacyLog4NetLogProvider : Log4NetLogProviderBase
    {
        public static bool IsLoggerAvailable() => IsVersionAvailable(new Version(1, 0), new Version(1, 2, 11));
    }

    internal class Log4NetLogProvider : Log4NetLogProviderBase
    {
        public static bool IsLoggerAvailable() => IsVersionAvailable(new Version(1, 2, 11), new Version(3, 0));
    }

    internal class Log4NetLogProvider50 : Log4NetLogProviderBase
    {
        public static bool IsLoggerAvailable() => IsVersionAvailable(new Version(3, 0), new Version(int.MaxValue, 0));
    }
}
