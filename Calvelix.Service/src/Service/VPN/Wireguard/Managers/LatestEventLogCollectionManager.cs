/*
 * Reacts to two error events: when either carries the WireGuard NetworkAdapterNotFound code, it
 * writes recent system event log entries to a dedicated logger. The handlers return a completed
 * task at once and hand the collection to the task starter. The collection asks the mediator for a
 * feature config to choose how many entries to read. It then fetches, formats and logs them. Any
 * exception during collection is logged and not rethrown.
 */
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Features.FeaturesAvailability.Models;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.ServiceContracts.VPN.Errors;
using Calvelix.ServiceContracts.VPN.Wireguard.Models;
using Calvelix.Service.VPN.Wireguard.Formatters;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities.Diagnostics.EventViewer;
using Calvelix.Utilities.Tasks;
using NLog;

namespace Calvelix.Service.VPN.Wireguard.Managers
{
    public class LatestEventLogCollectionManager : IHandle<WireguardErrorOccurredArgs>, IHandle<VpnConnectionErrorOccured>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This logger's name is LatestEventLog.LatestEventLogCollectionManager, so NLog rules can
        /// route the formatted event logs apart from the class logger.
        /// </summary>
        private static readonly ILogger _eventLogsLogger = LogManager.GetLogger($"LatestEventLog.{nameof(LatestEventLogCollectionManager)}");

        private readonly IEventLogProvider _eventLogProvider;
        private readonly ITaskStarter _taskStarter;
        private readonly IEventLogsFormatter _eventLogFormatter;
        private readonly EventLogsCollectionOptions _options;
        private readonly IMediator _mediator;

        public LatestEventLogCollectionManager(
            IEventAggregator eventAggregator,
            IEventLogProvider eventLogProvider,
            ITaskStarter taskStarter,
            IEventLogsFormatter eventLogFormatter,
            EventLogsCollectionOptions options,
            IMediator mediator)
        {
            _eventLogProvider = eventLogProvider;
            _taskStarter = taskStarter;
            _eventLogFormatter = eventLogFormatter;
            _options = options;
            _mediator = mediator;

            // Subscribing in the constructor means the instance receives both event types from the
            // moment it is created.
            eventAggregator.Subscribe(this);
        }

        public Task HandleAsync(
            VpnConnectionErrorOccured message,
            CancellationToken cancellationToken)
        {
            // This event carries the code directly on ErrorCode. The WireGuard event carries it on
            // Error.ErrorCode.
            if (message.ErrorCode == VpnErrors.Wireguard.NetworkAdapterNotFound)
            {
                StartLoggingRecentEventLogs();
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(
            WireguardErrorOccurredArgs message,
            CancellationToken cancellationToken)
        {
            if (message.Error.ErrorCode == VpnErrors.Wireguard.NetworkAdapterNotFound)
            {
                StartLoggingRecentEventLogs();
            }

            return Task.CompletedTask;
        }

        private void StartLoggingRecentEventLogs()
        {
            _eventLogsLogger.Info("Wireguard infrastructure error occured");
            // Collection is handed to the task starter, so the handlers return without waiting for
            // the mediator query or the event log read.
            _taskStarter.Start(LogRecentEventLogs);
        }

        /// <summary>
        /// Any exception in here is caught and logged, so a failed query, read or format ends this
        /// pass without rethrowing.
        /// </summary>
        private async Task LogRecentEventLogs()
        {
            try
            {
                _logger.Info("Collecting event logs.");

                var eventLogsLimit = await GetEventLogsLimit();
                var eventLogs = _eventLogProvider.GetEventLogs(eventLogsLimit);

                // When there are no entries, a warning is logged and the method returns before the
                // formatter is called.
                if (!eventLogs.Any())
                {
                    _logger.Warn("Events were not found.");
                    return;
                }

                _logger.Info("Logging event logs.");

                var formattedEventLog = _eventLogFormatter.FormatEventLogs(eventLogs);
                // The formatted text goes to the dedicated event-log logger, not the class logger.
                _eventLogsLogger.Info(formattedEventLog);
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
            }
        }

        /// <summary>
        /// The entry count comes from the feature's config when it is enabled, otherwise from the
        /// local options.
        /// </summary>
        private async Task<int> GetEventLogsLimit()
        {
            var query = new FeatureWithConfigQuery<WindowsSystemLogsConfig>
            {
                FeatureName = "feature_windows_system_logs"
            };
            var result = await _mediator.Send(query);

            // `is not { IsEnabled: true }` is true for a null result as well as a disabled one.
            // Example: when the feature is disabled, LogsCountPerError is used; when it is
            // enabled, Config.EntryCount is used.
            if (result is not { IsEnabled: true })
            {
                return _options.LogsCountPerError;
            }

            return result.Config.EntryCount;
        }
    }
}
