/*
 * Returns an NLog logger for the given name.
 */
using NLog;

namespace Calvelix.Common.Logging.Providers;

public interface ILoggerProvider
{
    ILogger GetLogger(string name);
}
