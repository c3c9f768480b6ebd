/*
 * Waits for the scheduler to close and then runs a callback. Nothing is received until
 * StartListening subscribes this instance on the publishing thread. A ShowSchedulerMessage with
 * ShouldShow false unsubscribes and invokes the callback, while a ScanInitializationStarted
 * message unsubscribes without invoking it.
 */
using Caliburn.Micro;
using TelleRen.Scheduler.Messages;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.Setup.Managers
{
    public class ScanRescheduleFinishedNotifier :
        IHandle<ShowSchedulerMessage>,
        IHandle<ScanInitializationStarted>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Action _onFinished;

        public ScanRescheduleFinishedNotifier(IEventAggregator eventAggregator, Action onFinished)
        {
            _eventAggregator = eventAggregator;
            _onFinished = onFinished;
        }

        public void StartListening()
        {
            _eventAggregator.SubscribeOnPublishedThread(this);
        }

        public Task HandleAsync(ShowSchedulerMessage message, CancellationToken cancellationToken)
        {
            // Messages with ShouldShow true are ignored and keep it listening.
            if (!message.ShouldShow)
            {
                StopListening();
                _onFinished.Invoke();
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
        {
            StopListening();

            return Task.CompletedTask;
        }

        private void StopListening()
        {
            _eventAggregator.Unsubscribe(this);
        }
    }
}
