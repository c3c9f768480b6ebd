/*
 * A debug implementation that always reports the antivirus service as running, and logs a warning
 * when created so its use shows in the logs.
 */
using NLog;

namespace TelleRen.WinShell.Services
{
    public class AntivirusDebugService : IAntivirusService
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public AntivirusDebugService()
        {
            _logger.Warn("Using debug av windows service");
        }

        public bool IsRunning()
        {
            return true;
        }
    }
}
