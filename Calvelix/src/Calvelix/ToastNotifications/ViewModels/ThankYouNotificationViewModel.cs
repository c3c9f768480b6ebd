using Calvelix.Domain.Analytics;
using Calvelix.Utilities.Scheduling;
using Caliburn.Micro;

namespace Calvelix.ToastNotifications.ViewModels
{
    /// <summary>
    /// A fixed-text toast that closes after 4 seconds.
    /// </summary>
    public class ThankYouNotificationViewModel : ToastNotification
    {
        public ThankYouNotificationViewModel(IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController)
            : base(scheduler, eventAggregator, analyticsController, TimeSpan.FromSeconds(4)) { }
    }
}
