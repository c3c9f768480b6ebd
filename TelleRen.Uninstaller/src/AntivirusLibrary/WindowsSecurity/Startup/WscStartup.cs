using System;
using System.IO;
using NLog;
using Calvelix.AntivirusLibrary.WindowsSecurity.Models;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusLibrary.WindowsSecurity.Startup
{
    /// <summary>
    /// Registers the product with Security Center: authenticates with the licence, registers the UI
    /// as the remediation and reports the real-time protection state.
    /// </summary>
    public class WscStartup : IWscStartup
    {
        private const string DisplayName = "Calvelix Antivirus";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IWscService _wscService;
        private readonly WscStartupOptions _options;

        public WscStartup(IWscService wscService, WscStartupOptions options)
        {
            _wscService = wscService;
            _options = options;
        }

        public bool Register(LicenseInformation license, RealtimeProtectionStatus realtimeProtectionStatus)
        {
            try
            {
                _wscService.Authenticate(license.LicenseId, license.LicensePath);

                // The UI sits beside the service, or in its bin folder when installed in compatible mode.
                string remediationPath = File.Exists(_options.UiExecutablePath) ? _options.UiExecutablePath : _options.CompatibleModeUiExecutablePath;
                _wscService.RegisterRemediation(remediationPath, DisplayName, Path.GetDirectoryName(remediationPath));

                SecurityState state = realtimeProtectionStatus == RealtimeProtectionStatus.On ? SecurityState.On : SecurityState.Off;
                _wscService.UpdateStatus(state, true);
                return true;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Could not register with Security Center.");
                return false;
            }
        }
    }
}
