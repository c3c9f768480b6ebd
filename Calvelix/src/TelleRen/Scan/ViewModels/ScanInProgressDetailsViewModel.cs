/*
 * Keeps the scan details panel in step with the antivirus service: the scan type label, whether
 * details are shown, and a safe or unsafe state taken from the threats store. On activation, and
 * whenever the service becomes available again, it asks the scan client for the active scan and
 * shows details for it if there is one. When a new scan starts, the details are hidden and the
 * type label is set until the first file scan begins. Threat changes only recompute the safety
 * state.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scan.Models;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Controls.CustomComponents;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace TelleRen.Scan.ViewModels
{
    public class ScanInProgressDetailsViewModel : AppScreen,
                                                  IHandle<ScanInitializationStarted>,
                                                  IHandle<FileScanStarted>,
                                                  IHandle<ThreatsChanged>,
                                                  IHandle<AntivirusServiceAvailabilityChanged>
    {
        /// <summary>
        /// Labels built once in the constructor and handed out by GetScanTypeTranslation.
        /// </summary>
        private readonly ITranslation _fullScanTranslation;
        private readonly ITranslation _quickScanTranslation;
        private readonly ITranslation _customScanTranslation;
        private readonly ITranslation _externalStorageTranslation;

        private readonly IScanClient _scanClient;

        private ITranslation _scanTypeTranslation;
        private SafetyState _safetyState;
        private bool _isScanDetailsVisible;

        public ScanInProgressDetailsViewModel(IEventAggregator eventAggregator,
                                              IAnalyticsController analyticsController,
                                              ScanDataModel scanData,
                                              IScanClient scanClient,
                                              IThreatsStore threatsStore)
            : base(eventAggregator, analyticsController)
        {
            ScanData = scanData;
            _scanClient = scanClient;
            ThreatsStore = threatsStore;

            // Starts as Translation.Empty so the label has a value before any scan is known.
            ScanTypeTranslation = Translation.Empty;

            _fullScanTranslation = GetTranslation("Antivirus_ScanDetails_ScanTypeFull");
            _quickScanTranslation = GetTranslation("Antivirus_ScanDetails_ScanTypeQuick");
            _customScanTranslation = GetTranslation("Antivirus_ScanDetails_ScanTypeCustom");
            _externalStorageTranslation = GetTranslation("Antivirus_ScanDetails_ScanTypeExternalStorage");
        }

        public SafetyState SafetyState
        {
            get => _safetyState;
            set => Set(ref _safetyState, value);
        }

        public bool IsScanDetailsVisible
        {
            get => _isScanDetailsVisible;
            set => Set(ref _isScanDetailsVisible, value);
        }
        public ScanDataModel ScanData { get; }
        public IThreatsStore ThreatsStore { get; }

        public ITranslation ScanTypeTranslation
        {
            get => _scanTypeTranslation;
            set => Set(ref _scanTypeTranslation, value);
        }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Losing availability leaves the current details unchanged; only a return to available
            // triggers a refresh.
            if (!message.IsAvailable)
            {
                return;
            }

            await RefreshDetails();
        }

        public Task HandleAsync(FileScanStarted message, CancellationToken cancellationToken)
        {
            // Details are shown again once actual file scanning begins, after
            // ScanInitializationStarted hid them.
            IsScanDetailsVisible = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
        {
            ScanTypeTranslation = GetScanTypeTranslation(message.ScanType);
            // Hidden during initialization, so details stay off until FileScanStarted arrives or a
            // refresh finds an active scan.
            IsScanDetailsVisible = false;
            RefreshSafetyState();
            return Task.CompletedTask;
        }

        public Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
        {
            RefreshSafetyState();
            return Task.CompletedTask;
        }

        internal override async Task ActivateAsync()
        {
            await RefreshDetails();
        }

        private async Task RefreshDetails()
        {
            // A null ValueOrDefault means there is no active scan. The panel is then left as it
            // was, including its visibility.
            Calvelix.AntivirusService.Contracts.Scanning.Models.Scan activeScan = (await _scanClient.GetActiveScan()).ValueOrDefault;
            if (activeScan is null)
            {
                return;
            }

            // A scan that is already running is shown at once, without waiting for
            // FileScanStarted.
            IsScanDetailsVisible = true;
            ScanTypeTranslation = GetScanTypeTranslation(activeScan.Type);
            RefreshSafetyState();
        }

        private void RefreshSafetyState()
        {
            // Unsafe as soon as the latest scan has any threat, otherwise Safe.
            SafetyState = ThreatsStore.HasLatestScanThreats ? SafetyState.Unsafe : SafetyState.Safe;
        }

        private ITranslation GetScanTypeTranslation(ScanType scanType)
        {
            // Maps each of the four listed scan types to its prebuilt label; any other type falls
            // back to Translation.Empty.
            return scanType switch
            {
                ScanType.Full => _fullScanTranslation,
                ScanType.Quick => _quickScanTranslation,
                ScanType.SelectedFiles => _customScanTranslation,
                ScanType.ExternalDevice => _externalStorageTranslation,
                _ => Translation.Empty
            };
        }
    }
}
