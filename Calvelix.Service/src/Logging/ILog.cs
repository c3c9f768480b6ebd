namespace Calvelix.Logging
{
    using System;

    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// Writes one message. A null message function only asks whether the level is enabled.
    /// </summary>
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    public interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface ILogProvider
    {
        Logger GetLogger(string name);

        IDisposable OpenNestedContext(string message);

        IDisposable OpenMappedContext(string key, object value, bool destructure = false);
    }

    /// <summary>
    /// Hands each call to the provider's logger unless logging is disabled at call time; format
    /// parameters are applied to the message here.
    /// </summary>
    internal class LoggerWrapper : ILog
    {
        private readonly Logger logger;
        private readonly Func<bool> getIsDisabled;

        public LoggerWrapper(Logger logger, Func<bool> getIsDisabled)
        {
            this.logger = logger;
            this.getIsDisabled = getIsDisabled;
        }

        public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            if (this.getIsDisabled())
            {
                return false;
            }

            if (messageFunc == null || formatParameters == null || formatParameters.Length == 0)
            {
                return this.logger(logLevel, messageFunc, exception);
            }

            return this.logger(logLevel, () => string.Format(messageFunc(), formatParameters), exception);
        }
    }
}
