/*
 * Backs two quarantine settings screens: a button that shows whether automatic deletion of
 * quarantined items is on and opens the settings page, and the settings page itself. The button
 * reads the current state from the threat client when its screen opens, then follows
 * QuarantineAutoDeleteStateChanged messages. Both sources go through SetStatusTranslation, which
 * picks one of two translations fetched once. The settings page holds the auto-delete toggle view
 * model and opens it before running its own base opening logic.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Settings.ViewModels;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.Quarantine.Events;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Quarantine.ViewModels
{
    public class QuarantineSettingsButtonViewModel : AppScreen, IHandle<QuarantineAutoDeleteStateChanged>
    {
        private readonly IThreatClient _threatClient;
        private readonly IAppNavigator _appNavigator;
        private readonly ITranslation _onTranslation;
        private readonly ITranslation _offTranslation;
        /// <summary>
        /// Stays null until the first details result or state message arrives, so a bound label is
        /// empty before then.
        /// </summary>
        private ITranslation _statusTranslation;

        public QuarantineSettingsButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IThreatClient threatClient, IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
        {
            _threatClient = threatClient;
            _appNavigator = appNavigator;
            // Both texts are fetched once here and reused each time the state flips.
            _onTranslation = GetTranslation("On");
            _offTranslation = GetTranslation("Off");
        }

        public ITranslation StatusTranslation
        {
            get => _statusTranslation;
            set => Set(ref _statusTranslation, value);
        }

        public Task HandleAsync(QuarantineAutoDeleteStateChanged message, CancellationToken cancellationToken)
        {
            // A pushed state change takes the same path as the fetched details, so both render the
            // same way.
            SetStatusTranslation(message.IsOn);
            return Task.CompletedTask;
        }

        public async Task OpenQuarantineSettings()
        {
            await _appNavigator.OpenScreen<QuarantineSettingsViewModel>();
        }

        internal override async Task ScreenOpened()
        {
            (await _threatClient.GetQuarantineDetails())
                .OnSuccess(a => {
                    SetStatusTranslation(a.IsAutoDeleteOn);
                });
        }

        private void SetStatusTranslation(bool isAutoDeleteOn)
        {
            StatusTranslation = isAutoDeleteOn ? _onTranslation : _offTranslation;
        }
    }
    
    /// <summary>
    /// Settings page that surrounds the auto-delete toggle with a header and a "how does it work"
    /// title and description.
    /// </summary>
    public class QuarantineSettingsViewModel : AppScreen, IWithHeader
    {
        public QuarantineSettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, QuarantineAutoDeleteToggleViewModel quarantineAutoDeleteToggleView) : base(eventAggregator, analyticsController)
        {
            FeatureInfoTitle = GetTranslation("Antivirus_Common_HowDoesItWork");
            FeatureDescription = GetTranslation("Antivirus_Settings_Quarantine_InfoDescription");
            QuarantineAutoDeleteToggleView = quarantineAutoDeleteToggleView;
            HeaderModel = new NavigationScreenHeaderModel {
                HeaderText = GetTranslation("Antivirus_Settings_Quarantine_Title")
            };
        }

        public QuarantineAutoDeleteToggleViewModel QuarantineAutoDeleteToggleView { get; set; }
        public ITranslation FeatureInfoTitle { get; }
        public ITranslation FeatureDescription { get; }
        public NavigationScreenHeaderModel HeaderModel { get; }

        internal override async Task ScreenOpened()
        {
            // Awaited before the base call, so the page's own opening work waits until the
            // toggle's has finished.
            await QuarantineAutoDeleteToggleView.ScreenOpened();
            await base.ScreenOpened();
        }
    }
}
