/*
 * Hands out NLog loggers by name through the project's ILoggerProvider abstraction.
 */
using NLog;

namespace Calvelix.Common.Logging.Providers
{
    public class LoggerProvider : ILoggerProvider
    {
        public ILogger GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }
    }
}
