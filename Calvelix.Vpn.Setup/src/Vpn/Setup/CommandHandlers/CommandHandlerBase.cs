/*
 * A base class for setup commands. Execute wraps the subclass's ExecuteCore with start and finish
 * logging under the concrete class name, and reports success as a bool.
 */
using System;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Vpn.Setup.CommandHandlers
{
    public abstract class CommandHandlerBase
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        public async Task<bool> Execute()
        {
            _log.Info($"Starting handler {CommandName()}");
            try
            {
                await ExecuteCore();
                _log.Info($"Finished handler successfully: {CommandName()}");
                return true;
            }
            catch (Exception e)
            {
                // Any exception from ExecuteCore is swallowed here, so callers learn of a failure
                // only through the false result.
                _log.Error(e, $"Fail while running {CommandName()}");
                return false;
            }
        }

        protected abstract Task ExecuteCore();

        private string CommandName()
        {
            return GetType().Name;
        }
    }
}
