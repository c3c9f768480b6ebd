/*
 * Launches the program at ElevatedRightsAppPath through the shell with the "runas" verb, which
 * asks Windows to run it elevated, and waits for it to exit. Only Win32Exception and
 * ApplicationException are caught, logged and turned into false, such as the Win32Exception thrown
 * when the elevation prompt is declined; other exceptions propagate.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using NLog;

namespace Calvelix.Application.AdminRightsPrompt
{
    public class AdminRights : IAdminRights
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly AppSettings _appSettings;

        public AdminRights(AppSettings appSettings)
        {
            _appSettings = appSettings;
        }

        public async Task<bool> Grant()
        {
            var process = new Process();
            process.StartInfo.FileName = _appSettings.ElevatedRightsAppPath;
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.Verb = "runas";
            try
            {
                process.Start();
                await process.WaitForExitAsync();
                // True only means the process started and exited; its exit code is not inspected.
                return true;
            }
            catch (Exception exception) when (exception is Win32Exception or ApplicationException)
            {
                _logger.Error(exception);
            }

            return false;
        }
    }
}
