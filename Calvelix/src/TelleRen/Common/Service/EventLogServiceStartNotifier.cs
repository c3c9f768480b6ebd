/*
 * Watches the Windows Application event log for one event ID from the provider named in the
 * service options, and publishes AntivirusServiceStarted on the UI thread each time such a record
 * is written. Start creates and enables the watcher once. Dispose releases it only if Start
 * created it.
 */
using Caliburn.Micro;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Threading;
using NLog;
using TelleRen.Common.Service.Events;

namespace TelleRen.Common.Service
{
    public class EventLogServiceStartNotifier : IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly AntivirusServiceOptions _serviceOptions;
        private readonly Lazy<EventLogWatcher> _watcherLazy;

        public EventLogServiceStartNotifier( AntivirusServiceOptions serviceOptions, IEventAggregator eventAggregator )
        {
            _serviceOptions = serviceOptions;
            _eventAggregator = eventAggregator;

            // With ExecutionAndPublication, concurrent Start calls build a single watcher. If
            // CreateWatcher throws, Lazy caches that exception, so later Start calls log the same
            // failure again instead of retrying.
            _watcherLazy = new Lazy<EventLogWatcher>( CreateWatcher, LazyThreadSafetyMode.ExecutionAndPublication );
        }

        public void Start()
        {
            try
            {
                // Reading Value creates and enables the watcher; the value itself is discarded.
                _ = _watcherLazy.Value;
            }
            catch ( Exception e )
            {
                _logger.Error( e, "Failed to start event watcher" );
            }
        }

        private EventLogWatcher CreateWatcher()
        {
            var query = CreateQuery();

            var eventLogWatcher = new EventLogWatcher( new EventLogQuery( "Application", PathType.LogName, query ) );
            eventLogWatcher.EventRecordWritten += EventWatcherOnEventRecordWritten;

            eventLogWatcher.Enabled = true;
            return eventLogWatcher;
        }

        private async void EventWatcherOnEventRecordWritten( object sender, EventRecordWrittenEventArgs e )
        {
            await _eventAggregator.PublishOnUIThreadAsync( new AntivirusServiceStarted() );
        }

        private string CreateQuery()
        {
            // XPath filter on System/Provider/@Name and EventID. The service name is inserted
            // unchanged inside single quotes.
            return $"*[System[Provider[@Name='{_serviceOptions.ServiceName}'] and (EventID={48231})]]";
        }

        public void Dispose()
        {
            if ( _watcherLazy.IsValueCreated ) _watcherLazy.Value.Dispose();
        }
    }
}
