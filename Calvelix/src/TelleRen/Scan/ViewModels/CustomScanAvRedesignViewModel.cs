/*
 * Builds the custom selected-files scan screen. Paths are collected from the injected model, the
 * file and folder dialogs, and FileDropped messages into one list, newest first. Paths already in
 * the list are skipped. The user can remove entries, cancel, or start the scan. Starting sends
 * every listed path to the scan client, resets the AntivirusMain router to its first screen, opens
 * the scan-in-progress modal, and then records analytics. Removing the last entry behaves like
 * cancel.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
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
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace TelleRen.Scan.ViewModels
{
    public class CustomScanAvRedesignViewModel : AppScreen,
        IWithHeader,
        IHandle<FileDropped>
    {
        private readonly IScanClient _scanClient;
        private readonly IFileDialogManager _fileDialogManager;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IAppNavigator _appNavigator;

        public CustomScanAvRedesignViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IScanClient scanClient,
            IFileDialogManager fileDialogManager,
            IAntivirusAnalytics antivirusAnalytics,
            IAppNavigator appNavigator,
            CustomScanModel customScanModel)
            : base(eventAggregator, analyticsController)
        {
            _scanClient = scanClient;
            _fileDialogManager = fileDialogManager;
            _antivirusAnalytics = antivirusAnalytics;
            _appNavigator = appNavigator;
            SelectPathsLinkCommands = [new RelayCommand(ChooseFile), new RelayCommand(ChooseDirectory)];
            // Both can-execute delegates return true, so start and cancel stay enabled even when
            // the list is empty.
            StartScanCommand = new AsyncRelayCommand(StartScan, () => true);
            CancelCommand = new AsyncRelayCommand(Cancel, () => true);

            // AddPaths returns early on null, so a model without paths leaves the list empty.
            AddPaths(customScanModel.Paths);

            RemoveFileFromListCommand = new AsyncRelayCommand<CustomScanItem>(RemoveFileFromList);
            HeaderModel = new NavigationScreenHeaderModel
            {
                HeaderText = GetTranslation("Antivirus_ManualScan")
            };
        }

        public AsyncRelayCommand<CustomScanItem> RemoveFileFromListCommand { get; set; }

        public AsyncRelayCommand CancelCommand { get; set; }

        public AsyncRelayCommand StartScanCommand { get; }

        public IReadOnlyList<ICommand> SelectPathsLinkCommands { get; set; }

        public ObservableCollection<CustomScanItem> Paths { get; set; } = [];

        public Task HandleAsync(FileDropped message, CancellationToken cancellationToken)
        {
            AddPaths(message.Paths);
            return Task.CompletedTask;
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        private async Task RemoveFileFromList(CustomScanItem path)
        {
            Paths.Remove(path);
            // Emptying the list triggers Cancel, which navigates back and records the cancel
            // event.
            if (!Paths.Any())
            {
                await Cancel();
            }
        }

        private async Task StartScan()
        {
            // ToArray snapshots the paths before the await, so later edits to the list do not
            // change what was sent.
            await _scanClient.StartCustomScan(Paths.Select(a => a.FullPath).ToArray());
            await NavigateToScanInProgressView();
            _antivirusAnalytics.TriggerManualScanEvent(ScanType.SelectedFiles);
        }

        private async Task NavigateToScanInProgressView()
        {
            // The main router is reset to its first screen before the progress modal opens on the
            // modal router.
            await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
            await _appNavigator.OpenScreen<ScanInProgressAvRedesignViewModel>(RouterType.Modal);
        }

        private async Task Cancel()
        {
            await _appNavigator.GoToPreviousScreen();
            _antivirusAnalytics.TriggerCustomScanCancelClickEvent();
        }

        private void ChooseFile()
        {
            var filesToScan = _fileDialogManager.GetFileNames();
            if (!filesToScan.Any())
            {
                return;
            }

            AddPaths(filesToScan);
        }

        private void ChooseDirectory()
        {
            var directoryPath = _fileDialogManager.GetDirectoryPath();
            if (directoryPath == null)
            {
                return;
            }

            AddPaths([directoryPath]);
        }

        private void AddPaths(IEnumerable<string> paths)
        {
            if (paths == null) return;
            // ToArray materializes the filtered paths before any insert, because HasPath reads
            // Paths while the loop changes it. Each path goes in at index 0, so a batch ends up
            // reversed: adding [a, b] yields b, a. Paths already listed are skipped by exact
            // string comparison. Repeats within one batch are not skipped, since the filter runs
            // before any insert.
            paths.Where(p => !HasPath(p)).ToArray().ForEach(
                q => Paths.Insert(0, new CustomScanItem(q)));
        }

        private bool HasPath(string path)
            => Paths.Any(p => p.FullPath == path);
    }
}
