using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities.Scheduling;
using Caliburn.Micro;

namespace Calvelix.ToastNotifications
{
    /// <summary>
    /// Base for toasts that close themselves. The default lifetime is 6 seconds unless the subclass
    /// passes its own.
    /// </summary>
    public abstract class ToastNotification : AppScreen
    {
        private static readonly TimeSpan _defaultAutoCloseTime = TimeSpan.FromSeconds(6);

        private readonly IScheduler _scheduler;
        private readonly TimeSpan _autoCloseTime;

        protected ToastNotification(IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController, TimeSpan? autoCloseAfter = null) : base(eventAggregator, analyticsController)
        {
            _scheduler = scheduler;
            _autoCloseTime = autoCloseAfter ?? _defaultAutoCloseTime;
        }

        protected async Task CloseAsync()
        {
            await TryCloseAsync();
        }

        internal sealed override Task InitializeAsync()
        {
            // The close timer starts once, when the screen first initializes.
            _scheduler.ExecuteAfter(_autoCloseTime, CloseAsync);
            return Task.CompletedTask;
        }

        internal override Task DeactivateAsync(bool close)
        {
            // The scheduler is stopped only on a real close, so a pending auto-close can't fire on
            // a closed toast. A plain deactivation keeps the timer running.
            if (close)
            {
                _scheduler.Stop();
            }

            return Task.CompletedTask;
        }
    }
}
