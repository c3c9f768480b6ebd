using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.TrayPopUp.Messages;
using Caliburn.Micro;

namespace Calvelix.TrayPopUp.ViewModels
{
    /// <summary>
    /// Nudge screen in the tray pop-up that leads to the personalization screen.
    /// </summary>
    public class UnpersonalizedViewModel : AppScreen
    {
        private bool _isVisible;

        public UnpersonalizedViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController) : base(eventAggregator, analyticsController)
        {

        }

        public bool IsVisible
        {
            get => _isVisible;
            set => Set(ref _isVisible, value);
        }

        /// <summary>
        /// It hides itself before announcing the switch, and the tray model then shows
        /// personalization and hides the feature control.
        /// </summary>
        public async Task ShowPersonalization()
        {
            IsVisible = false;
            await PublishMessageSilently(new ShowPersonalizationScreenMessage(true));
        }
    }
}
