/*
 * Turns each VPN service start, restart or reconnect failure message into one analytics event plus
 * an analytics error report, and outside release environments also writes the event's properties
 * to the log. All three HandleAsync overloads funnel into HandleConnectionFailure. It first builds
 * a property dictionary from the failure's exception and connection state, the current Windows
 * service status, the time since start and one experiment flag, and then sends it. The start time
 * is captured once in the constructor, so elapsed time is measured from when this manager was
 * created.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Autofac.Features.AttributeFilters;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication.Options;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.ServiceState;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Vpn.ServiceRestart.Managers
{
    [Localizable(false)]
    public class VpnServiceConnectionAnalyticsManager :
        IHandle<VpnServiceConnectionStartFailed>,
        IHandle<VpnServiceConnectionRestartFailed>,
        IHandle<VpnServiceReconnectFailed>
    {
        private readonly ITimeProvider _timeProvider;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IEnvironmentNameProvider _environmentNameProvider;
        private readonly IWindowsServiceProvider _serviceProvider;
        private readonly ISettingsStorage _settingsStorage;
        private readonly VpnHubConnectorOptions _options;
        private readonly DateTime _appStartTime;
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public VpnServiceConnectionAnalyticsManager(
            ITimeProvider timeProvider,
            IAnalyticsLogger analyticsLogger,
            IEnvironmentNameProvider environmentNameProvider,
            IWindowsServiceProvider serviceProvider,
            ISettingsStorage settingsStorage,
            VpnHubConnectorOptions options)
        {
            _timeProvider = timeProvider;
            _analyticsLogger = analyticsLogger;
            _environmentNameProvider = environmentNameProvider;
            _serviceProvider = serviceProvider;
            _settingsStorage = settingsStorage;
            _options = options;
            _appStartTime = timeProvider.NowUtc();
        }

        public async Task HandleAsync(VpnServiceConnectionRestartFailed message, System.Threading.CancellationToken cancellationToken) =>
            await HandleConnectionFailure(message.Exception, message.ConnectionState);

        public async Task HandleAsync(VpnServiceConnectionStartFailed message, System.Threading.CancellationToken cancellationToken) =>
            await HandleConnectionFailure(message.Exception, message.ConnectionState);

        /// <summary>
        /// Only reconnect failures set isRecovery. That adds a suffix to CompositeStatus and makes
        /// the "Failed to recover connection" property read True.
        /// </summary>
        public async Task HandleAsync(VpnServiceReconnectFailed message, System.Threading.CancellationToken cancellationToken) =>
            await HandleConnectionFailure(message.Exception, message.ConnectionState, true);

        private async Task HandleConnectionFailure(System.Exception exception, ServiceConnectionState status, bool isRecovery = false)
        {
            var eventDetails = await GetEventDetails(exception, status, isRecovery);
            // The event name is the same for all three failure kinds, so only the properties
            // distinguish them.
            _analyticsLogger.Event("Vpn_Common_BackgroundServiceNotRunning", eventDetails);
            _analyticsLogger.Error(exception);
            LogEventDetailsIfNeeded(eventDetails);
        }

        private async Task<PropertyDictionary> GetEventDetails(System.Exception exception, ServiceConnectionState status, bool isRecovery)
        {
            var timeSinceAppStart = _timeProvider.NowUtc() - _appStartTime;
            // A null result means no service with the configured name was found. The dictionary
            // then reports False for existence and an empty status, because interpolating a null
            // Status yields an empty string.
            var windowsService = _serviceProvider.GetService(_options.ServiceName);
            var extendedAuthTimeoutEnabled = await IsExtendedAuthTimeoutFeatureEnabled();
            var innerException = exception?.ToString() ?? "no_exception";
            var appExceptionMessage = exception?.Message ?? "no_exception";
            // Elapsed time is sent as a bucketed range string rather than as a raw duration.
            var timeRange = Analytics.TimeRangeMapper.ToTimeSinceStartTimeRange(timeSinceAppStart);
            // For example, service status Stopped, connection state S and exception message m on a
            // reconnect failure give "Stopped-S-m-Failed to recover connection". With no service
            // found and no exception, the result starts with a bare hyphen: "-S-no_exception".
            var statusMessage =  $"{windowsService?.Status}-{status.ToString()}-{appExceptionMessage}{(isRecovery ? "-Failed to recover connection" : "")}";

            return new()
            {
                { "VPN service exists", $"{windowsService is not null}" },
                { "VPN service status", $"{windowsService?.Status}" },
                { "Time since start", timeRange },
                { "Is auth timeout extended", extendedAuthTimeoutEnabled.ToString() },
                { "Is authenticated", status.ToString() },
                { "InnerExceptionDescription", innerException },
                { "Failed to recover connection", isRecovery.ToString() },
                { "CompositeStatus", statusMessage }
            };
        }

        private async Task<bool> IsExtendedAuthTimeoutFeatureEnabled()
        {
            // Experiments are read from settings storage on every failure. The result is true only
            // when the named experiment has its B variant.
            var experimentList = await _settingsStorage.GetExperiments();
            return experimentList.HasBVariantOf("feature_windows_extended_auth_timeout");
        }

        private void LogEventDetailsIfNeeded(PropertyDictionary eventDetails)
        {
            // Release builds skip only this log output; the analytics event and error have already
            // been sent by this point.
            if (_environmentNameProvider.IsRelease)
            {
                return;
            }

            // We are doing it in debug to encourage users who are working on services to see it
            _logger.Info("Background service not running:");
            foreach (var eventDetail in eventDetails)
            {
                _logger.Info($"{eventDetail.Key}: {eventDetail.Value}");
            }
        }
    }
}
