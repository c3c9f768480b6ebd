/*
 * Shows a strip with the quarantined-threat count from the threats store and opens the quarantine
 * view as a modal on request. On ThreatsChanged it refreshes the description text and raises
 * change notifications for the count and the unresolved-threat flag. Both of those properties are
 * read straight from the store.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;

namespace TelleRen.Scan.ViewModels
{
    public class QuarantineStripLegacyViewModel : AppScreen, IHandle<ThreatsChanged>
    {
        private readonly IThreatsStore _threatStore;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IAppNavigator _appNavigator;

        public QuarantineStripLegacyViewModel(IEventAggregator eventAggregator,
                                              IAnalyticsController analyticsController,
                                              IThreatsStore threatStore,
                                              IAntivirusAnalytics antivirusAnalytics,
                                              IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController)
        {
            _appNavigator = appNavigator;
            _threatStore = threatStore;
            _antivirusAnalytics = antivirusAnalytics;

            // The translation is built once, with the count at construction time. Later counts are
            // applied to this same object in HandleAsync.
            Description = GetTranslation("Antivirus_ScanResultStrip_QuarantinedThreats", _threatStore.Threats.Count);
        }

        public ITranslation Description { get; }

        public int NumberOfThreats => _threatStore.Threats.Count;

        public bool AnyThreats => _threatStore.HasUnresolvedThreats;

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            // Description has no setter, so the new count is passed to the existing translation
            // instead of raising a change for Description.
            Description.TranslateWithArgs(_threatStore.Threats.Count);
            NotifyOfPropertyChange(nameof(NumberOfThreats));
            NotifyOfPropertyChange(nameof(AnyThreats));
            return Task.CompletedTask;
        }

        public async Task NavigateToQuarantine()
        {
            // The click is recorded before navigation, so it is logged even if opening the screen
            // fails.
            _antivirusAnalytics.TriggerViewQuarantineClickEvent();
            await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
        }
    }
}
