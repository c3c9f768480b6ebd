/*
 * Backs the quarantine screen: it lists the threats held in IThreatsStore, tracks which are marked
 * for deletion, and starts restore or delete runs with progress bars. Selection changes go to the
 * store and are then folded into TotalThreats, AreActionsAllowed and AllThreatsSelected by
 * ResetProperties, which runs on initialization, on each ThreatsChanged message and after each
 * selection change. Activation asks the store to review threats and deactivation resets threat
 * status. A ThreatsChanged message also triggers a review while the screen is active.
 * ThreatsResolved finishes both bars and, if threats remain unresolved, hands the failure to
 * IFailedResolveFlowManager with the restore and delete routines as callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Quarantine.Managers;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using TelleRen.Threats.Models;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Common;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.Quarantine.ViewModels
{
    public class QuarantineViewModel : AppScreen, IHandle<ThreatsChanged>, IHandle<ThreatsResolved>, IWithHeader
    {
        private readonly IThreatsStore _threatStore;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IAdminRights _adminRights;
        private readonly IFailedResolveFlowManager _failedResolveFlowManager;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// Tri-state: true when every threat is marked, false when none are (including an empty
        /// list), null when only some are.
        /// </summary>
        private bool? _allThreatsSelected;
        private int _totalThreats;
        private bool _areActionsAllowed;
        public QuarantineViewModel(IThreatsStore threatStore,
            IEventAggregator eventAggregator,
            ILegacyDialogManager dialogManager,
            IAdminRights adminRights,
            IFailedResolveFlowManager failedResolveFlowManager,
            IAnalyticsController analyticsController,
            IAppNavigator appNavigator) : base(eventAggregator, analyticsController)
        {
            _threatStore = threatStore;
            _dialogManager = dialogManager;
            _adminRights = adminRights;
            _failedResolveFlowManager = failedResolveFlowManager;
            _appNavigator = appNavigator;

            ThreatDeletionProgress = new ProgressViewModel();
            ThreatRestoreProgress = new ProgressViewModel();
            HeaderModel = new NavigationScreenHeaderModel {
                HeaderText = GetTranslation("Antivirus_Quarantine")
            };
        }

        /// <summary>
        /// Reads straight through to the store, so a change needs an explicit notification for
        /// bound lists to refresh.
        /// </summary>
        public IReadOnlyList<ThreatModel> Threats => _threatStore.Threats;

        public bool? AllThreatsSelected
        {
            get => _allThreatsSelected;
            private set => Set(ref _allThreatsSelected, value);
        }

        public int TotalThreats
        {
            get => _totalThreats;
            set => Set(ref _totalThreats, value);
        }

        public bool AreActionsAllowed
        {
            get => _areActionsAllowed;
            set => Set(ref _areActionsAllowed, value);
        }
        /// <summary>
        /// Comes from the store's unresolved flag rather than from Threats.Count.
        /// </summary>
        public bool AnyThreats => _threatStore.HasUnresolvedThreats;
        
        public ProgressViewModel ThreatDeletionProgress { get; }
        public ProgressViewModel ThreatRestoreProgress { get; }

        public async Task HandleAsync(ThreatsChanged _, CancellationToken cancellationToken)
        {
            // Threats and AnyThreats have no backing field, so their changes are announced by
            // hand.
            NotifyOfPropertyChange(nameof(Threats));
            NotifyOfPropertyChange(nameof(AnyThreats));
            ResetProperties();

            // Only an active screen reviews here; an inactive one gets its review from
            // ActivateAsync when shown.
            if (IsActive) {
                await _threatStore.ReviewThreats();
            }
        }

        public async Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
        {
            // Both bars are finished whichever run produced the message.
            ThreatDeletionProgress.Finish();
            ThreatRestoreProgress.Finish();

            if (message.RemainsUnresolvedThreats) {
                await _failedResolveFlowManager.HandleResolveFailures(message, RestoreSelectedThreats, DeleteSelectedThreats);
            }
        }
        
        public NavigationScreenHeaderModel HeaderModel { get; }
        
        public async Task UpdateThreatSelection(ThreatModel threat)
        {
            // Passes the threat's current IsMarkedForDeletion value to the store, then recomputes
            // the summary properties from it.
            await _threatStore.UpdateThreatSelection(threat, threat.IsMarkedForDeletion);
            ResetProperties();
        }

        public async Task UpdateAllThreatsSelection()
        {
            // Only a full selection clears; none (false) or partial (null) marks everything.
            // Example: 2 of 5 marked gives null, so this marks all 5 and AllThreatsSelected
            // becomes true.
            if (AllThreatsSelected == true) {
                await _threatStore.UnmarkAllThreatsForDeletion();
            } else {
                await _threatStore.MarkAllThreatsForDeletion();
            }
            ResetProperties();
        }

        public async Task ShowThreatsWillBeDeletedDialog()
        {
            // DeleteSelectedThreats is passed as the dialog's primary action, so deletion starts
            // from the dialog rather than here.
            await _dialogManager.Show(DialogTemplate.DialogIconType.Warning, Texts.Antivirus_Quarantine_ThreatsDeletionDialogMessage, Texts.Antivirus_Quarantine_ThreatsDeletionDialogDescription, 
                primaryActionText: Texts.Antivirus_Quarantine_ThreatsDeletionDialogPrimaryActionText, primaryAction: DeleteSelectedThreats);
        }
        
        public async Task ShowThreatsWillBeRestoredAndExcludedDialog()
        {
            // The callback asks for admin rights first; restoring runs only if Grant returns true.
            await _dialogManager.LegacyShowRestoreAndExcludeThreatsDialog(RestoreSelectedThreatsWhenGranted);
        }

        public async Task Close()
        {
            await _appNavigator.GoToPreviousScreen();
        }

        public void OnThreatExpanded()
        {
            AnalyticsController.TriggerScreenViewEvent("ThreatInfo");
        }

        public async Task ShowVirusInfo()
        {
            // Published on the UI thread, asking for the virus-type info link with an empty extra
            // string and an undefined source.
            await EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.VirusTypeInfo, false, false, false, "", BrowserMessageSource.Undefined));
        }

        internal override Task InitializeAsync()
        {
            ResetProperties();
            return Task.CompletedTask;
        }
        
        internal override async Task ActivateAsync()
        {
            // Each activation asks the store to review its threats again.
            await _threatStore.ReviewThreats();
        }

        internal override Task DeactivateAsync(bool _)
        {
            // Paired with ActivateAsync: leaving the screen resets the store's threat status.
            _threatStore.ResetThreatStatus();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// async void, so callers cannot await it: control returns to the dialog callback at the
        /// first await, and the rest runs afterwards.
        /// </summary>
        private async void RestoreSelectedThreatsWhenGranted()
        {
            if (await _adminRights.Grant()) {
                RestoreSelectedThreats();
            }
        }
        
        private async void RestoreSelectedThreats()
        {
            // The bar is started with the store's restore method and finished in the
            // ThreatsResolved handler.
            await ThreatRestoreProgress.Start(_threatStore.RestoreThreats);
        }
        
        private async void DeleteSelectedThreats()
        {
            await ThreatDeletionProgress.Start(_threatStore.DeleteThreats);
        }

        private void ResetProperties()
        {
            TotalThreats = Threats.Count;
            // Example: 5 threats with 2 marked gives TotalThreats 5, AreActionsAllowed true and
            // AllThreatsSelected null.
            var selectedThreatsCount = Threats.Count(a => a.IsMarkedForDeletion);
            AreActionsAllowed = selectedThreatsCount > 0;
            AllThreatsSelected = GetThreatsSelection(TotalThreats, selectedThreatsCount);
            // AnyThreats has no setter, so its change is announced here as well.
            NotifyOfPropertyChange(nameof(AnyThreats));
        }
        
        private static bool? GetThreatsSelection(int totalThreatsCount, int selectedThreatsCount)
        {
            // Checked before equality, so an empty list (0 of 0) yields false rather than true.
            if (selectedThreatsCount == 0) {
                return false;
            }
            if (totalThreatsCount == selectedThreatsCount) {
                return true;
            }

            return null;
        }
    }
}
