/*
 * Collects the files and folders the user wants to scan manually and starts a custom scan for
 * them. Paths arrive from the CustomScanModel at construction, from the file and folder dialogs,
 * and from FileDropped messages, and all of them go through AddPaths, which skips paths already
 * listed and puts new ones at the top. Starting the scan sends every listed path to the scan
 * client, returns to the first AntivirusMain screen and opens the scan-in-progress modal. Removing
 * the last path behaves like Cancel and leaves the screen.
 */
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
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Tran = Calvelix.Application.Resources.Texts;

namespace TelleRen.Scan.ViewModels;

public class CustomScanViewModel : AppScreen, IWithHeader, IHandle<FileDropped>
{
    private readonly IScanClient _scanClient;
    private readonly IFileDialogManager _fileDialogManager;
    private readonly IAntivirusAnalytics _antivirusAnalytics;
    private readonly IAppNavigator _appNavigator;

    public CustomScanViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScanClient scanClient,
        IFileDialogManager fileDialogManager,
        IAntivirusAnalytics antivirusAnalytics,
        IAppNavigator appNavigator,
        CustomScanModel customScanModel)
        : base(eventAggregator, analyticsController)
    {
        // The first command opens the file picker, the second the folder picker.
        SelectPathsLinkCommands = new List<ICommand>()
        {
            new RelayCommand(ChooseFile),
            new RelayCommand(ChooseDirectory),
        };

        // Both commands are always enabled; their canExecute delegates return true.
        StartScanCommand = new AsyncRelayCommand(StartScan, () => true);
        CancelCommand = new AsyncRelayCommand(Cancel, () => true);

        _scanClient = scanClient;
        _fileDialogManager = fileDialogManager;
        _antivirusAnalytics = antivirusAnalytics;
        _appNavigator = appNavigator;

        // Paths is already initialised by its property initializer, so these initial paths are
        // deduplicated like any others; a null list adds nothing.
        AddPaths(customScanModel.Paths);

        RemoveFileFromListCommand = new AsyncRelayCommand<CustomScanItem>(RemoveFileFromList);

        HeaderModel = new NavigationScreenHeaderModel()
        {
            HeaderText = GetTranslation(nameof(Tran.Antivirus_ManualScan))
        };
    }

    public ObservableCollection<CustomScanItem> Paths { get; set; } = [];
    public AsyncRelayCommand<CustomScanItem> RemoveFileFromListCommand { get; set; }
    public AsyncRelayCommand CancelCommand { get; set; }
    public AsyncRelayCommand StartScanCommand { get; }
    public IReadOnlyList<ICommand> SelectPathsLinkCommands { get; set; }

    public Task HandleAsync(FileDropped message, CancellationToken cancellationToken)
    {
        AddPaths(message.Paths);
        return Task.CompletedTask;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    private async Task RemoveFileFromList(CustomScanItem path)
    {
        Paths.Remove(path);

        // Once the list is empty the screen goes back, so it is never left showing an empty
        // selection.
        if (!Paths.Any())
        {
            await Cancel();
        }
    }

    private async Task StartScan()
    {
        // Navigation waits for the scan request to finish, and the analytics event is sent only
        // after navigating.
        await _scanClient.StartCustomScan(Paths.Select(a => a.FullPath).ToArray());
        await NavigateToScanInProgressView();
        _antivirusAnalytics.TriggerManualScanEvent(ScanType.SelectedFiles, isFromTray: false);
    }

    private async Task NavigateToScanInProgressView()
    {
        // Returning to the first AntivirusMain screen first means the modal opens above the main
        // antivirus screen.
        await _appNavigator.GoToFirstScreen(RouterType.AntivirusMain);
        await _appNavigator.OpenScreen<ScanInProgressViewModel>(RouterType.Modal);
    }

    private async Task Cancel()
    {
        // The cancel event is also recorded when leaving because the last path was removed.
        await _appNavigator.GoToPreviousScreen();
        _antivirusAnalytics.TriggerCustomScanCancelClickEvent();
    }

    private void ChooseFile()
    {
        var paths = _fileDialogManager.GetFileNames();

        // An empty selection, as after closing the dialog, leaves the list unchanged.
        if (!paths.Any())
            return;

        AddPaths(paths);
    }

    private void ChooseDirectory()
    {
        var path = _fileDialogManager.GetDirectoryPath();
        // A null path means no folder was chosen.
        if (path is null)
        {
            return;
        }

        AddPaths([path]);
    }

    private void AddPaths(IEnumerable<string> paths)
    {
        if (paths is null)
            return;

        // Each new path is inserted at index 0, so adding [a, b] to an empty list shows b above a.
        paths.Where(q => !HasPath(q))
             .ToArray()
             .ForEach(r => Paths.Insert(0, new CustomScanItem(r)));

    }

    /// <summary>
    /// Paths match only on exact, case-sensitive string equality.
    /// </summary>
    private bool HasPath(string path) => Paths.Any(q => q.FullPath == path);
}
