/*
 * Watches a Windows event log for the configured service's start event and publishes
 * BackgroundServiceStarted on the UI thread for each matching record. The watcher is built lazily
 * by Start, which logs rather than throws if building fails. Dispose releases the watcher only if
 * it was built.
 */
using Caliburn.Micro;
using Calvelix.Common.Service.Events;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Threading;
using NLog;

namespace Calvelix.Common.Service
{
    public class EventLogServiceStartNotifier : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IServiceStartUpMonitorOptions _serviceStartUpMonitorOptions;
        /// <summary>
        /// ExecutionAndPublication lets concurrent Start calls build only one watcher; in this mode
        /// Lazy also caches an exception from CreateWatcher, so a later Start rethrows it and logs
        /// again instead of retrying.
        /// </summary>
        private readonly Lazy<EventLogWatcher> _watcherLazy;
        
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public EventLogServiceStartNotifier(IServiceStartUpMonitorOptions serviceStartUpMonitorOptions,
            IEventAggregator eventAggregator)
        {
            _serviceStartUpMonitorOptions = serviceStartUpMonitorOptions;
            _eventAggregator = eventAggregator;
            _watcherLazy = new Lazy<EventLogWatcher>(CreateWatcher, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public void Dispose()
        {
            if (_watcherLazy.IsValueCreated)
            {
                _watcherLazy.Value.Dispose();
            }
        }

        public void Start()
        {
            try
            {
                _ = _watcherLazy.Value;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to start event watcher");
            }
        }

        private EventLogWatcher CreateWatcher()
        {
            string eventQuery = CreateQuery(_serviceStartUpMonitorOptions.ServiceName, _serviceStartUpMonitorOptions.EventId);
            // PathType.LogName means EventPath names a log channel, not a file path.
            var eventLogWatcher = new EventLogWatcher(new EventLogQuery(_serviceStartUpMonitorOptions.EventPath, PathType.LogName, eventQuery));
            
            eventLogWatcher.EventRecordWritten += EventWatcherOnEventRecordWritten;
            // The handler is attached before enabling, so records are delivered from the moment
            // the watcher turns on.
            eventLogWatcher.Enabled = true;
            
            return eventLogWatcher;
        }

        private void EventWatcherOnEventRecordWritten(object obj, EventRecordWrittenEventArgs _)
        {
            _logger.Info($"Received background service running event from {_serviceStartUpMonitorOptions.ServiceName}");
            
            var eventData = new BackgroundServiceStarted
            {
                ServiceName = _serviceStartUpMonitorOptions.ServiceName,
                ServiceId = _serviceStartUpMonitorOptions.EventId
            };

            // The watcher raises this event off the UI thread, so the event is marshalled there;
            // Forget means the callback does not wait for subscribers.
            _eventAggregator.PublishOnUIThreadAsync(eventData).Forget();
        }
        
        private static string CreateQuery(string serviceName, int eventId)
        {
            // With ServiceName "SvcA" and EventId 7 this yields *[System[Provider[@Name='SvcA']
            // and (EventID=7)]], an XPath filter on provider name and event ID.
            return $"*[System[Provider[@Name='{serviceName}'] and (EventID={eventId})]]";
        }
    }
}
