/*
 * Drives the antivirus status header: an overall safe or unsafe state, a title picked from five
 * translations, commands to pick files or a folder for a custom scan, and actions that start full
 * or quick scans. Activation fetches the protection status once and sets only the state and title.
 * ProtectionStatusChanged messages set the same two things and also forward the detail fields to
 * the child AntivirusStatusDetailsViewModel. Picked paths are not scanned here; they are published
 * as a ShowCustomScanMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.Scan.Messages;
using TelleRen.Scan.Models;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Languages;
using Calvelix.Controls.CustomComponents;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Scan.ViewModels
{
    public class AntivirusStatusViewModel : AppScreen,
        IHandle<ProtectionStatusChanged>
    {
        private readonly IScanClient _scanClient;
        private readonly IProtectionStatusClient _protectionStatusClient;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IFileDialogManager _fileDialogManager;
        /// <summary>
        /// All title translations are resolved once, in the constructor. SetTitle only chooses
        /// among these stored instances.
        /// </summary>
        private readonly ITranslation _titleProtected;
        private readonly ITranslation _titleTurnOnRealtime;
        private readonly ITranslation _titleScanYourDevice;
        private readonly ITranslation _titleProtectedNeutral;
        private readonly ITranslation _titleUnprotectedNeutral;
        private SafetyState _safetyState;

        public StatusTitleModel Title { get; } = new();

        public AntivirusStatusViewModel(
            QuarantineStripViewModel quarantineStripViewModel,
            AntivirusStatusDetailsViewModel antivirusStatusDetailsViewModel,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScanClient scanClient,
            IProtectionStatusClient protectionStatusClient,
            IAntivirusAnalytics antivirusAnalytics,
            IFileDialogManager fileDialogManager)
            : base(eventAggregator, analyticsController)
        {
            QuarantineStripViewModel = quarantineStripViewModel;
            AntivirusStatusDetailsViewModel = antivirusStatusDetailsViewModel;
            _scanClient = scanClient;
            _protectionStatusClient = protectionStatusClient;
            _antivirusAnalytics = antivirusAnalytics;
            _fileDialogManager = fileDialogManager;
            _titleProtected = GetTranslation("Antivirus_AntivirusStatus_TitleProtected");
            _titleTurnOnRealtime = GetTranslation("Antivirus_AntivirusStatus_TitleTurnOnRealtime");
            _titleScanYourDevice = GetTranslation("Antivirus_AntivirusStatus_TitleScanYourDevice");
            _titleProtectedNeutral = GetTranslation("Antivirus_AntivirusStatus_TitleProtectedNeutral");
            _titleUnprotectedNeutral = GetTranslation("Antivirus_AntivirusStatus_TitleUnprotectedNeutral");
            // The first command opens the file picker and the second opens the folder picker.
            SelectPathsLinkCommands = [
                new RelayCommand(async _ => await ChooseFile()),
                new RelayCommand(async _ => await ChooseDirectory())];
        }

        public QuarantineStripViewModel QuarantineStripViewModel { get; }

        public AntivirusStatusDetailsViewModel AntivirusStatusDetailsViewModel { get; }

        public IReadOnlyList<ICommand> SelectPathsLinkCommands { get; }

        public SafetyState SafetyState
        {
            get => _safetyState;
            set => Set(ref _safetyState, value);
        }

        public Task HandleAsync(ProtectionStatusChanged message, CancellationToken cancellationToken)
        {
            // MapSafetyState throws for any ProtectionState it does not list. In that case the
            // message fails before the state, title or details change.
            var updatedSafetyState = MapSafetyState(message.ProtectionState);
            UpdateProtectionStatus(
                updatedSafetyState,
                message.RealtimeProtectionStatus,
                message.IsRealtimeProtectionOn,
                message.IsScanNeeded,
                message.LastCompletedScanEndTime);

            return Task.CompletedTask;
        }

        public async Task StartFullScan()
        {
            // The analytics event is recorded only after the scan request completes. If the call
            // throws, no event is sent.
            await _scanClient.StartFullScan();
            _antivirusAnalytics.TriggerManualScanEvent(ScanType.Full);
        }

        public async Task StartQuickScan()
        {
            await _scanClient.StartQuickScan();
            // The same ordering applies here: the analytics event follows the completed request.
            _antivirusAnalytics.TriggerManualScanEvent(ScanType.Quick);
        }

        internal override async Task ActivateAsync()
        {
            (await _protectionStatusClient.GetProtectionStatus()).OnSuccess(a =>
            {
                RefreshStatus(a.ProtectionState, a.IsRealtimeProtectionOn, a.IsScanNeeded);
            });
        }

        private void RefreshStatus(ProtectionState protectionState, bool isRealtimeProtectionOn, bool isScanNeeded)
        {
            var updatedSafetyState = MapSafetyState(protectionState);
            UpdateProtectionStatus(updatedSafetyState, isRealtimeProtectionOn, isScanNeeded);
        }

        /// <summary>
        /// Realtime protection being off outranks a suggested scan. With on=false and scan=true the
        /// title is TurnOnRealtime; with on=true and scan=true it is ScanYourDevice; with on=true
        /// and scan=false it is Protected. The second argument is the neutral variant, which is the
        /// unprotected one for both warnings.
        /// </summary>
        private void SetTitle(bool isRealtimeProtectionOn, bool isScanSuggested)
        {
            if (!isRealtimeProtectionOn)
            {
                Title.SetTitle(_titleTurnOnRealtime, _titleUnprotectedNeutral);
                return;
            }

            if (isScanSuggested)
            {
                Title.SetTitle(_titleScanYourDevice, _titleUnprotectedNeutral);
                return;
            }

            Title.SetTitle(_titleProtected, _titleProtectedNeutral);
        }

        private async Task ChooseFile()
        {
            var filesToScan = _fileDialogManager.GetFileNames();
            // An empty selection publishes nothing.
            if (!filesToScan.Any())
            {
                return;
            }

            await ShowCustomScan(filesToScan);
        }

        private async Task ChooseDirectory()
        {
            var directoryPath = _fileDialogManager.GetDirectoryPath();
            // A null path means no folder was returned, so nothing is published. Otherwise the
            // single path is wrapped in a one-element collection.
            if (directoryPath == null)
            {
                return;
            }

            await ShowCustomScan([directoryPath]);
        }

        /// <summary>
        /// This goes through the inherited PublishMessageSilently instead of starting a scan
        /// directly.
        /// </summary>
        private async Task ShowCustomScan(IEnumerable<string> pathsToScan)
            => await PublishMessageSilently(new ShowCustomScanMessage(pathsToScan));

        /// <summary>
        /// SafetyState comes from the mapped overall ProtectionState, while the title is chosen
        /// from the two flags alone.
        /// </summary>
        private void UpdateProtectionStatus(SafetyState state, bool isRealtimeProtectionOn, bool isScanNeeded)
        {
            SafetyState = state;
            SetTitle(isRealtimeProtectionOn, isScanNeeded);
        }

        /// <summary>
        /// This overload is used for change messages. It updates this screen first, then passes the
        /// flags, realtime status and last scan time to the details child.
        /// </summary>
        private void UpdateProtectionStatus(
            SafetyState safetyState,
            RealtimeProtectionStatus realtimeProtectionStatus,
            bool isRealtimeProtectionOn,
            bool isScanNeeded,
            DateTime? lastCompletedScanEndTime)
        {
            UpdateProtectionStatus(safetyState, isRealtimeProtectionOn, isScanNeeded);
            AntivirusStatusDetailsViewModel.UpdateProtectionStatus(
                isRealtimeProtectionOn,
                realtimeProtectionStatus,
                isScanNeeded,
                lastCompletedScanEndTime);
        }

        /// <summary>
        /// SomeProtectionsOff and ProtectionOff both collapse to Unsafe, and only Safe maps to
        /// Safe.
        /// </summary>
        private static SafetyState MapSafetyState(
            ProtectionState protectionState)
            => protectionState switch
            {
                ProtectionState.Safe => SafetyState.Safe,
                ProtectionState.SomeProtectionsOff => SafetyState.Unsafe,
                ProtectionState.ProtectionOff => SafetyState.Unsafe,
                _ => throw new InvalidEnumArgumentException(nameof(protectionState), (int)protectionState, protectionState.GetType())
            };
    }
}
