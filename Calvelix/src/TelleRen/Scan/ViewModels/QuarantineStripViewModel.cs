/*
 * Drives a quarantine strip whose text depends on the threats store: an empty text, a count of
 * remaining quarantined threats, or a count of threats awaiting review. The three translations are
 * built once in the constructor. RefreshProperties runs on InitializeAsync and on every
 * ThreatsChanged; it picks one translation, feeds it the current count and assigns it with change
 * notification. NavigateToQuarantine records a click and opens the quarantine modal.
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
    public class QuarantineStripViewModel : AppScreen, IHandle<ThreatsChanged>
    {
        private readonly IThreatsStore _threatStore;
        private readonly IAppNavigator _appNavigator;
        private readonly IAntivirusAnalytics _antivirusAnalytics;

        /// <summary>
        /// Prebuilt translations that are reused on every refresh; only their arguments change.
        /// </summary>
        private readonly ITranslation _descriptionEmpty;
        private readonly ITranslation _descriptionWithThreats;
        private readonly ITranslation _descriptionWithThreatsToBeReviewed;

        /// <summary>
        /// Null until InitializeAsync first runs RefreshProperties.
        /// </summary>
        private ITranslation _description;
        private bool _anyThreats;

        public QuarantineStripViewModel(IEventAggregator eventAggregator,
                                        IAnalyticsController analyticsController,
                                        IThreatsStore threatStore,
                                        IAntivirusAnalytics antivirusAnalytics,
                                        IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController)
        {
            _threatStore = threatStore;
            _antivirusAnalytics = antivirusAnalytics;
            _appNavigator = appNavigator;

            _descriptionEmpty = GetTranslation("Antivirus_QuarantineStrip_EmptyDescription");
            _descriptionWithThreats = GetTranslation("Antivirus_ScanResultStrip_RemainingQuarantinedThreats", _threatStore.Threats.Count);
            _descriptionWithThreatsToBeReviewed = GetTranslation("Antivirus_ScanResultStrip_RemainingQuarantinedThreatsToBeReviewed", _threatStore.Threats.Count);
        }

        public ITranslation Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public bool AnyThreats
        {
            get => _anyThreats;
            set => Set(ref _anyThreats, value);
        }

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            RefreshProperties();
            return Task.CompletedTask;
        }

        public async Task NavigateToQuarantine()
        {
            // Analytics is recorded before the modal opens.
            _antivirusAnalytics.TriggerViewQuarantineClickEvent();
            await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
        }

        internal override Task InitializeAsync()
        {
            RefreshProperties();
            return Task.CompletedTask;
        }

        private void RefreshProperties()
        {
            // AnyThreats follows unresolved threats only, which is the same condition that selects
            // a non-empty description.
            AnyThreats = _threatStore.HasUnresolvedThreats;
            RefreshDescription();
        }

        private void RefreshDescription()
        {
            // The two checks below are mutually exclusive. With unresolved threats and, say, 3 to
            // review, the review text gets 3. With unresolved threats and none to review, the
            // remaining-threats text gets the full threat count. With no unresolved threats, the
            // empty text stays.
            ITranslation descriptionTranslation = _descriptionEmpty;

            if (_threatStore.HasUnresolvedThreats && _threatStore.HasThreatsToReview)
            {
                descriptionTranslation = _descriptionWithThreatsToBeReviewed;
                // Uses the review count, not the total threat count.
                descriptionTranslation.TranslateWithArgs(_threatStore.ThreatsToReviewCount);
            }

            if (_threatStore.HasUnresolvedThreats && !_threatStore.HasThreatsToReview)
            {
                descriptionTranslation = _descriptionWithThreats;
                descriptionTranslation.TranslateWithArgs(_threatStore.Threats.Count);
            }

            Description = descriptionTranslation;
        }
    }
}
