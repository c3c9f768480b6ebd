/*
 * Drives the quarantine entry button, which shows how many threats the threat store holds and
 * opens the quarantine screen when pressed. The count is read when the view model initializes and
 * again on each ThreatsChanged message. Both paths go through RefreshThreatCount, so the shown
 * number follows the store while the button lives.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Analytics;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;

namespace TelleRen.Quarantine.ViewModels
{
    public class QuarantineButtonViewModel : AppScreen, IHandle<ThreatsChanged>
    {
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IThreatsStore _threatStore;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// Cached copy of the store's count, written only by RefreshThreatCount.
        /// </summary>
        private int _threatCount;

        public QuarantineButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IThreatsStore threatStore, IAntivirusAnalytics antivirusAnalytics, IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
        {
            _threatStore = threatStore;
            _appNavigator = appNavigator;
            _antivirusAnalytics = antivirusAnalytics;
            Title = GetTranslation("Antivirus_Home_QuarantineButtonText");
            // AsyncRelayCommand by default refuses a new run while Open is still awaiting, so
            // repeated clicks don't stack navigations.
            OpenQuarantine = new AsyncRelayCommand(Open);
        }
        
        public AsyncRelayCommand OpenQuarantine { get; }
        public ITranslation Title { get; }

        public int ThreatCount
        {
            get => _threatCount;
            set => Set(ref _threatCount, value);
        }

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            RefreshThreatCount();
            return Task.CompletedTask;
        }

        internal override Task InitializeAsync()
        {
            RefreshThreatCount();
            return Task.CompletedTask;
        }

        private async Task Open()
        {
            await _appNavigator.OpenScreen<QuarantineViewModel>();
            // Sent only after OpenScreen completes; if navigation throws, no click event is
            // recorded.
            _antivirusAnalytics.TriggerViewQuarantineClickEvent();
        }

        private void RefreshThreatCount()
        {
            // Counts every threat in the store, not just those marked for deletion; an empty store
            // shows 0.
            ThreatCount = _threatStore.Threats.Count;
        }
    }
}
