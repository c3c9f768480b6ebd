/*
 * Starts the App Center SDK with the Analytics and Crashes services when the options enable it. It
 * also forwards crash-reporting on/off requests to the IAppCenter abstraction.
 */
using NLog;
using Calvelix.Utilities.Windows.Analytics.AppCenter.Options;
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using ILogger = NLog.ILogger;

namespace Calvelix.Utilities.Windows.Analytics.AppCenter
{
    public class AppCenterManager : IAnalyticsInitializer, ICrashReportingConfigurator
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly IAppCenter _appCenter;
        private readonly AppCenterOptions _options;

        public AppCenterManager(IAppCenter appCenter, AppCenterOptions options)
        {
            _appCenter = appCenter;
            _options = options;
        }

        public void Initialize()
        {
            // When disabled, Start is skipped entirely, so neither service is registered; the
            // warning records why.
            if (!_options.IsEnabled)
            {
                _logger.Warn("App center logging is disabled, will not start app center service");

                return;
            }

            _logger.Info("Starting app center");

            // The configured key serves as the app secret, and both services are registered in
            // this one call.
            _appCenter.Start(
                appSecret: _options.AppCenterKey,
                services: new Type[] { typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Crashes) }
            );
        }

        /// <summary>
        /// IsEnabled is not checked here, so the request reaches the SDK even if Initialize skipped
        /// startup.
        /// </summary>
        public async Task ConfigureCrashesReporting(bool isOn)
        {
            await _appCenter.ConfigureCrashesReporting(isOn);
        }
    }
}
