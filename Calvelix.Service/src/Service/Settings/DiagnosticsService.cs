/*
 * Exposes diagnostics collection as a WCF service. One shared instance handles one call at a time.
 * It passes the user's email and explanation to its own DiagnosticsManager and reports success as
 * a bool.
 */
using System;
using System.Threading.Tasks;
using Calvelix.ServiceContracts.Settings;
using Calvelix.Service.Logging;
using BrivaRia;

namespace Calvelix.Service.Settings
{
    using System.ServiceModel;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
   ConcurrencyMode = ConcurrencyMode.Single)]
    public class DiagnosticsService : IDiagnosticsService
    {
        private static readonly ILogger Logger = Log.For("DiagnosticsService");
        private readonly DiagnosticsManager _diagnosticsManager;

        public DiagnosticsService()
        {
            _diagnosticsManager = new DiagnosticsManager();
        }

        /// <summary>
        /// Any exception from sending is logged and turned into false, so the caller sees only
        /// success or failure, not the error.
        /// </summary>
        public async Task<bool> CollectDiagnostics(string email, string explanation)
        {
            try
            {
                await _diagnosticsManager.SendDiagnostics(email, explanation);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Failed to collect diagnostics", e);
                return false;
            }
        }
    }
}
