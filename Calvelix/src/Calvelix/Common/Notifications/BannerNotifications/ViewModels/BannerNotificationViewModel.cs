using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Analytics.Models;
using Calvelix.Common.Commands;
using Calvelix.Controls.DesignSystem.Notifications;
using Calvelix.Domain.Analytics;

namespace Calvelix.Common.Notifications.BannerNotifications.ViewModels
{
    /// <summary>
    /// Provides view model for notification banner.
    /// </summary>
    public abstract class BannerNotificationViewModel : AppScreen
    {
        /// <summary>
        /// Type of banner on view.
        /// Must be set in derived class and not changed. 
        /// </summary>
        public abstract BannerType BannerType { get; }

        /// <summary>
        /// Derived classes must supply a fixed BannerType, which the view reads to style the
        /// banner.
        /// </summary>
        protected BannerNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
            : base(eventAggregator, analyticsController)
        {
            CloseCommand = new AsyncRelayPipelineCommand(() => CloseAsync());
        }

        public IAsyncRelayPipelineCommand CloseCommand { get; }
        /// <summary>
        /// The analytics model is accepted but not used here; closing always goes through
        /// TryCloseAsync so the parent conductor removes the banner.
        /// </summary>
        protected async Task CloseAsync(AnalyticsModel? analyticsModel = null)
        {
            await TryCloseAsync();
        }
    }
}
