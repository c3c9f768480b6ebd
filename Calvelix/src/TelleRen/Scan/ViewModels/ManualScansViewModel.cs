/*
 * Backs the manual-scan screen. It starts quick or full scans through the scan client, and it lets
 * the user pick files, pick a folder or drop files to open a custom scan. Starting a scan awaits
 * the client, resets the antivirus main router to its first screen, and opens the scan-in-progress
 * view as a modal; only then is the analytics event recorded. Picked and dropped paths all end in
 * ShowCustomScan, which opens the custom scan screen with them. Dropped files are handled only
 * between ActivateAsync and DeactivateAsync, which create and dispose the FileDropped
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Analytics;
using TelleRen.Scan.Messages;
using TelleRen.Scan.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Routing.Models;
using Calvelix.Utilities.Reactive;

namespace TelleRen.Scan.ViewModels
{
    public class ManualScansViewModel : AppScreen, IWithHeader
    {
        private readonly IScanClient _scanClient;
        private readonly IFileDialogManager _fileDialogManager;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IAppNavigator _appNavigator;

        /// <summary>
        /// Subscription to FileDropped events. It is null until the first activation, replaced on
        /// each ActivateAsync and disposed on DeactivateAsync.
        /// </summary>
        private IDisposable _fileDroppedObservable;
        public ManualScansViewModel(IEventAggregator eventAggregator,
                                    IAnalyticsController analyticsController,
                                    IScanClient scanClient,
                                    IFileDialogManager fileDialogManager,
                                    IAntivirusAnalytics antivirusAnalytics,
                                    IAppNavigator appNavigator,
                                    ScheduledScansInfoViewModel scheduledScansInfoViewModel)
            : base(eventAggregator, analyticsController)
        {
            _scanClient = scanClient;
            _fileDialogManager = fileDialogManager;
            _appNavigator = appNavigator;
            _antivirusAnalytics = antivirusAnalytics;
            ScheduledScansInfoViewModel = scheduledScansInfoViewModel;
            // The can-execute delegates always return true, so these commands never disable the
            // scan buttons.
            StartQuickScanCommand = new AsyncRelayCommand(StartQuickScan, () => true);
            StartFullScanCommand = new AsyncRelayCommand(StartFullScan, () => true);

            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("Antvirus_ManualScans_Title"),
            };

            // The list is positional: entry 0 opens the file picker and entry 1 the folder picker.
            // Each calls ShowCustomScan only when something was chosen.
            SelectPathsLinkCommands = new[]
            {
                new AsyncRelayCommand(async _ => { await ChooseFile(); }),
                new AsyncRelayCommand(async _ => { await ChooseDirectory(); })
            };
        }

        public IReadOnlyList<ICommand> SelectPathsLinkCommands { get; set; }
        public ScheduledScansInfoViewModel ScheduledScansInfoViewModel { get; }

        public AsyncRelayCommand StartQuickScanCommand { get; }
        public AsyncRelayCommand StartFullScanCommand { get; }
        public NavigationScreenHeaderModel HeaderModel { get; }

        internal override Task ActivateAsync()
        {
            // A new subscription is made on every activation. DeactivateAsync disposes it, so
            // drops are handled only while this screen is active.
            _fileDroppedObservable = ObserveFileDropped();
            return Task.CompletedTask;
        }

        internal override Task DeactivateAsync(bool close)
        {
            _fileDroppedObservable?.Dispose();
            return Task.CompletedTask;
        }

        private IDisposable ObserveFileDropped()
        {
            return EventAggregator
                .Observe<FileDropped>()
                .SubscribeSafeAsync(OpenCustomScan);
        }

        private async Task OpenCustomScan(FileDropped arg)
        {
            await ShowCustomScan(arg.Paths);
        }

        private async Task StartQuickScan()
        {
            // If starting the scan throws, the navigation and the analytics event below are
            // skipped.
            await _scanClient.StartQuickScan();
            await OpenScanInProgressView();
            _antivirusAnalytics.TriggerManualScanEvent(ScanType.Quick, false);
        }

        private async Task StartFullScan()
        {
            await _scanClient.StartFullScan();
            await OpenScanInProgressView();
            _antivirusAnalytics.TriggerManualScanEvent(ScanType.Full, false);
        }

        private async Task OpenScanInProgressView()
        {
            // The main antivirus router is reset to its first screen before the progress view
            // opens on the modal router above it.
            await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
            await _appNavigator.OpenScreen<ScanInProgressViewModel>(RouterType.Modal);
        }

        private async Task ChooseFile()
        {
            var fileNames = _fileDialogManager.GetFileNames();
            // An empty selection returns without navigating anywhere.
            if (!fileNames.Any())
            {
                return;
            }

            await ShowCustomScan(fileNames);
        }

        private async Task ChooseDirectory()
        {
            var directoryPath = _fileDialogManager.GetDirectoryPath();
            // A null path means no directory was chosen, so nothing is opened.
            if (directoryPath is null)
            {
                return;
            }

            // The single directory is wrapped in a one-element array so it follows the same path
            // as file selections and drops.
            await ShowCustomScan(new[] { directoryPath });
        }

        private async Task ShowCustomScan(string[] paths)
        {
            await _appNavigator.OpenScreen<CustomScanViewModel>(new CustomScanModel { Paths = paths });
        }
    }
}
