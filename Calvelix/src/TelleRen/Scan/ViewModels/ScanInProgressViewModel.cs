/*
 * Backs the scan-in-progress screen. It shows a title that switches from preparing to scanning, a
 * live list and count of threats from the latest scan, and actions to cancel the scan or open
 * quarantine. Service events drive it: FileScanStarted switches the title, ThreatsChanged and
 * ThreatsResolved refresh the threat count, and ManualScanFinished returns to the first antivirus
 * screen. ScreenOpened resyncs the title and the count from the scan data model's current state
 * and the threats store.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Scan.Models;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using TelleRen.Threats.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;

namespace TelleRen.Scan.ViewModels
{
    public class ScanInProgressViewModel : AppScreen, IMinimizable,
                                           IWithHeader,
                                           IHandle<ManualScanFinished>,
                                           IHandle<FileScanStarted>,
                                           IHandle<ThreatsChanged>,
                                           IHandle<ThreatsResolved>
    {
        private readonly IScanClient _scanClient;

        private readonly ITranslation _preparingToScanTitle;
        private readonly ITranslation _scanningDeviceTitle;

        private readonly IDialogNotifier _dialogNotifier;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IAppNavigator _appNavigator;

        private ITranslation _titleTranslation;
        private ITranslation _scanTypeTranslation;

        /// <summary>
        /// Backing field for ThreatsCount, set only by RefreshThreatCount.
        /// </summary>
        private long _threatsFound;

        public ScanInProgressViewModel(IEventAggregator eventAggregator,
                                       IAnalyticsController analyticsController,
                                       IScanClient scanClient,
                                       IScanDataModel scanDataModel,
                                       IDialogNotifier dialogNotifier,
                                       IThreatsStore threatsStore,
                                       IAntivirusAnalytics antivirusAnalytics,
                                       IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController)
        {
            ScanDataModel = scanDataModel;
            _scanClient = scanClient;
            _dialogNotifier = dialogNotifier;
            _antivirusAnalytics = antivirusAnalytics;
            _appNavigator = appNavigator;
            ThreatsStore = threatsStore;

            _preparingToScanTitle = GetTranslation("Antivirus_ScanInProgress_PreparingToScanTitle");
            _scanningDeviceTitle = GetTranslation("Antivirus_ScanInProgress_ScanningTitle");

            // Starts with the preparing title; ScreenOpened changes it if scanning is already
            // under way.
            UpdateScanStatus(true);

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("Antivirus_ScanInProgress_Title")
            };
        }

        public ITranslation ScanTypeTranslation
        {
            get => _scanTypeTranslation;
            set => Set(ref _scanTypeTranslation, value);
        }

        public ITranslation TitleTranslation
        {
            get => _titleTranslation;
            set => Set(ref _titleTranslation, value);
        }

        public long ThreatsCount
        {
            get => _threatsFound;
            set => Set(ref _threatsFound, value);
        }

        /// <summary>
        /// Read straight from the store and raises no change by itself; RefreshThreatCount notifies
        /// for it.
        /// </summary>
        public IReadOnlyList<ThreatModel> Threats => ThreatsStore.AllLatestScanThreats;

        public IScanDataModel ScanDataModel { get; }
        public IThreatsStore ThreatsStore { get; }

        /// <summary>
        /// A new delegate is returned on each get. It shows an info dialog. The primary action
        /// first returns to the first antivirus screen and then asks the client to cancel the scan.
        /// The secondary action's handler is empty.
        /// </summary>
        public Func<Task> CancelScan
        {
            get => async () =>
            {
                await _dialogNotifier.Show(ProductType.General, new DialogModel
                {
                    Type = DialogIconType.Info,
                    PrimaryAction = (Texts.Antivirus_CancelScan_PrimaryText, async () =>
                    {
                        // Navigation is awaited before CancelScan, so the screen is left even if
                        // the cancel call then fails.
                        await OpenAntivirus();
                        await _scanClient.CancelScan();
                    }),
                    SecondaryAction = (Texts.Antivirus_CancelScan_SecondaryText, () => { }),
                    MainText = Texts.Antivirus_ScanInProgress_CancelScanMessage,
                    Description = null
                });
            };
        }

        public Func<Task> OpenQuarantine
        {
            get => async () =>
            {
                // Opens quarantine without naming a router, and records the click only after
                // navigation completes.
                await _appNavigator.OpenScreen<QuarantineViewModel>();
                _antivirusAnalytics.TriggerViewQuarantineClickEvent();
            };
        }

        public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
        {
            UpdateScanStatus(false);
            return Task.CompletedTask;
        }

        public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
        {
            // Leaves this screen for the first antivirus screen when the manual scan ends; the
            // message's contents are not read.
            await OpenAntivirus();
        }

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            RefreshThreatCount();
            return Task.CompletedTask;
        }

        public Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
        {
            RefreshThreatCount();
            return Task.CompletedTask;
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        internal override Task ScreenOpened()
        {
            RefreshThreatCount();
            // Any state other than Scanning counts as preparing. For example, an initialization
            // step before scanning keeps the preparing title.
            UpdateScanStatus(ScanDataModel.ScanState != InitializationStep.Scanning);
            return Task.CompletedTask;
        }

        private async Task OpenAntivirus()
        {
            await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
        }

        private void UpdateScanStatus(bool isPreparingToScan)
        {
            // Picks one of the two prebuilt titles; Set raises a change only when the chosen title
            // differs from the current one.
            TitleTranslation = isPreparingToScan ? _preparingToScanTitle : _scanningDeviceTitle;
        }

        private void RefreshThreatCount()
        {
            // Threats raises no change of its own, so it is notified here. The count is then taken
            // from that same property.
            NotifyOfPropertyChange(nameof(Threats));
            ThreatsCount = Threats.Count;
        }
    }
}
