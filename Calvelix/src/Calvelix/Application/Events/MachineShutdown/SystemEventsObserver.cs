/*
 * Turns the WPF session-ending notification into a MachineSessionEnding message and blocks the
 * shutdown path until subscribers finish or a configured timeout expires. SubscribeToEvents
 * attaches the handler to the current application and Dispose detaches it, so both need
 * System.Windows.Application.Current to exist.
 */
using Caliburn.Micro;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Calvelix.Application.Events.MachineShutdown
{
    public class SystemEventsObserver : IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;
        private readonly MachineShutdownOptions _options;

        public SystemEventsObserver(
            IEventAggregator eventAggregator,
            MachineShutdownOptions options)
        {
            _eventAggregator = eventAggregator;
            _options = options;
        }

        public void Dispose()
        {
            System.Windows.Application.Current.SessionEnding -= OnCurrentSessionEnding;
        }

        public void SubscribeToEvents()
        {
            System.Windows.Application.Current.SessionEnding += OnCurrentSessionEnding;
        }

        private void OnCurrentSessionEnding(object _, SessionEndingCancelEventArgs e)
        {
            try
            {
                _logger.Info($"Machine session ending, reason: {e.ReasonSessionEnding}");

                // Handlers run on a thread-pool thread while this handler blocks in Wait, because
                // the SessionEnding event cannot be awaited.
                var task = Task.Run(async () => await _eventAggregator.PublishOnCurrentThreadAsync(new MachineSessionEnding { Reason = e.ReasonSessionEnding }));
                // Wait returns false on timeout. The publish task keeps running afterward, and the
                // session end continues regardless.
                var timedOut = !task.Wait(_options.SessionEndTimeout);

                if (timedOut)
                {
                    _logger.Error($"Machine session end handler timed out after {_options.SessionEndTimeout}");
                }

                _logger.Info("Machine session ended");
            }
            catch (Exception)
            {
                // Also reached when a subscriber throws, because Wait rethrows that failure
                // wrapped in an AggregateException.
                _logger.Info("Failed to capture session ending.");
            }
        }
    }
}
