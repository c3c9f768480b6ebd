/*
 * Picks the logging back end that For uses. A provider set through SetCurrentLogProvider wins.
 * Otherwise the first resolver whose availability check passes is created once, lazily, and
 * reused. For wraps the chosen provider's logger together with a delegate that reads IsDisabled.
 * When no provider is found, For hands out the shared no-op logger instead.
 */
namespace Calvelix.Logging
{
    using System;
    using System.Collections.Generic;
    using Calvelix;
    using Calvelix.Logging.LogProviders;

    public static class LogProvider
    {
        /// <summary>
        /// ResolveLogProvider runs at most once, on the first access to Value, and its result is
        /// cached for the process, including a null result.
        /// </summary>
        private static readonly Lazy<ILogProvider> LogProviderResolver;

        private static dynamic currentLogProvider;

        private static Action<ILogProvider> onCurrentLogProviderSet;

        private static bool isDisabled;

        internal static readonly List<Tuple<LogContractDelegate, LogProviderDelegate>> LogProviderResolvers;

        static LogProvider()
        {
            LogProviderResolver = new Lazy<ILogProvider>(ResolveLogProvider);
            // Order matters: resolution returns the first entry whose check returns true, so
            // earlier entries take precedence when several are available.
            LogProviderResolvers = new List<Tuple<LogContractDelegate, LogProviderDelegate>>()
            {
                Tuple.Create<LogContractDelegate, LogProviderDelegate>(NLogLogger.IsLoggerAvailable, () => new NLogLogger()),
                Tuple.Create<LogContractDelegate, LogProviderDelegate>(LegacyLog4NetLogProvider.IsLoggerAvailable, () => new LegacyLog4NetLogProvider()),
                Tuple.Create<LogContractDelegate, LogProviderDelegate>(Log4NetLogProvider.IsLoggerAvailable, () => new Log4NetLogProvider()),
                Tuple.Create<LogContractDelegate, LogProviderDelegate>(Log4NetLogProvider50.IsLoggerAvailable, () => new Log4NetLogProvider50()),
            };

            IsDisabled = false;
        }

        public static void SetCurrentLogProvider(ILogProvider logProvider)
        {
            // A non-null provider set here overrides the lazily resolved one in For from then on,
            // while setting null makes For fall back to resolution.
            currentLogProvider = logProvider;

            OnCurrentLogProviderSet();
        }

        public static bool IsDisabled
        {
            get { return isDisabled; }

            set { isDisabled = value; }
        }

        internal static ILogProvider CurrentLogProvider => currentLogProvider;

        internal static ILog For(string name)
        {
            var resolvedLogProvider = LogProvider.CurrentLogProvider ?? GetLogProvider();
            // Null means resolution found nothing or failed, so callers get the shared no-op
            // logger, whose Log always returns false.
            return resolvedLogProvider != null ? new LoggerWrapper(resolvedLogProvider.GetLogger(name), () => LogProvider.IsDisabled) : NoOpLogger.Instance;
        }

        private static void OnCurrentLogProviderSet()
        {
            onCurrentLogProviderSet?.Invoke(currentLogProvider);
        }

        internal static ILogProvider GetLogProvider()
        {
            return LogProviderResolver.Value;
        }

        internal static ILogProvider ResolveLogProvider()
        {
            try
            {
                // An exception from any check or factory ends the search, so later resolvers are
                // not tried and null is returned after the console message.
                foreach (var providerResolver in LogProviderResolvers)
                {
                    if (providerResolver.Item1())
                    {
                        return providerResolver.Item2();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error occurred resolving a LogProvider. Logging for {0} disabled.{1}", typeof(LogProvider).Assembly.FullName, ex);
            }

            return null;
        }

        internal delegate bool LogContractDelegate();

        internal delegate ILogProvider LogProviderDelegate();

        internal class NoOpLogger : ILog
        {
            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception, params object[] formatParameters)
            {
                return false;
            }

            internal static readonly NoOpLogger Instance = new NoOpLogger();
        }
    }
}
