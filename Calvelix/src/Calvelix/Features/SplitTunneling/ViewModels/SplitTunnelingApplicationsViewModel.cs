/*
 * Backs the list of applications chosen for split tunneling, in either normal or reverse mode.
 * InitializeAsync reads user settings to pick the mode and the selected count, then
 * RefreshApplications merges the service's list into the local model list. User actions such as
 * toggling one app, toggling all or adding executables change the local models first;
 * OnApplicationsUpdated then sends the whole list back to the service for the current mode. Event
 * handlers keep the mode flag and the count text in step with changes made elsewhere.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Application.Resources;
using Calvelix.Features.SplitTunneling.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UserApplication = Calvelix.Domain.Features.SplitTunneling.UserApplication;
using System.Windows.Data;
using Calvelix.Application;

namespace Calvelix.Features.SplitTunneling.ViewModels;

public class SplitTunnelingApplicationsViewModel : AppScreen, IHandle<ReverseAppSplitTunnelStatusChanged>,
    IHandle<SplitTunneledAppsChanged>, IHandle<ReverseSplitTunneledAppsChanged>
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Entries are looked up by application path, so one path maps to one row.
    /// </summary>
    private readonly UserApplicationList _applicationList = new();
    /// <summary>
    /// Wraps the list so the view gets a sorted view without reordering the underlying collection.
    /// </summary>
    private readonly CollectionViewSource _applicationsViewSource = new();
    private readonly IAppSplitTunnelingService _appSplitTunnelingService;
    private readonly IFileDialogManager _fileDialogManager;
    private readonly IUserSettingsStorage _userSettingsStorage;

    /// <summary>
    /// Chooses which list RefreshApplications reads and OnApplicationsUpdated saves.
    /// </summary>
    private bool _isReverse;
    /// <summary>
    /// Kept so Localize can rebuild the text without recounting.
    /// </summary>
    private int _selectedAppsCount;
    private string _selectedAppsDescription;

    public SplitTunnelingApplicationsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppSplitTunnelingService appSplitTunnelingSettings, IFileDialogManager fileDialogManager,
        IUserSettingsStorage userSettingsStorage)
        : base(eventAggregator, analyticsController)
    {
        _appSplitTunnelingService = appSplitTunnelingSettings;
        _fileDialogManager = fileDialogManager;
        _userSettingsStorage = userSettingsStorage;

        _applicationsViewSource.Source = _applicationList;
        // The property is named by string, so renaming ApplicationName would stop sorting without
        // any compile error.
        _applicationsViewSource.SortDescriptions.Add(new SortDescription("ApplicationName", ListSortDirection.Ascending));
    }

    public ICollectionView ApplicationList => _applicationsViewSource.View;

    public string SelectedAppsDescription
    {
        get => _selectedAppsDescription;
        private set => Set(ref _selectedAppsDescription, value);
    }

    /// <summary>
    /// All returns true on an empty list. ToggleSelectAll then computes false, and there is nothing
    /// to clear.
    /// </summary>
    public bool IsAllSelectedChecked => _applicationList.All(a => a.IsSelected);

    public Task HandleAsync(ReverseAppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        // Only the flag changes here and the list is not reloaded; the next refresh or save uses
        // the new mode.
        _isReverse = message.IsOn;

        return Task.CompletedTask;
    }

    public async Task HandleAsync(ReverseSplitTunneledAppsChanged message, CancellationToken cancellationToken)
    {
        // The text is counted from the message's own list, and the local rows are then re-read
        // from the service for the current mode.
        RefreshAppSplitTunnelingDescription(message.SplitTunneledApps.Count(a => a.IsSelected));
        await RefreshApplications();
    }

    public async Task HandleAsync(SplitTunneledAppsChanged message, CancellationToken cancellationToken)
    {
        RefreshAppSplitTunnelingDescription(message.SplitTunneledApps.Count(a => a.IsSelected));
        await RefreshApplications();
    }

    public async Task ToggleApplication(UserApplicationModel item)
    {
        item.ToggleIsSelected();

        await OnApplicationsUpdated();
    }

    public async Task OpenFileSelect()
    {
        var filePaths = _fileDialogManager.GetFiles(".exe", "Executables (*.exe)|*.exe", true);

        // An existing row for the path is marked selected. A new path gets a row that starts
        // selected and is named by GetApplicationName.
        foreach (var filePath in filePaths.ToArray())
            _applicationList.AddOrUpdate(filePath,
                a => a.SetIsSelected(true),
                filePath => new UserApplicationModel(GetApplicationName(filePath), filePath, true));

        await OnApplicationsUpdated();
    }

    public void RefreshAppSplitTunnelingDescription(int selectedAppsCount, CultureInfo? culture = null)
    {
        _selectedAppsCount = selectedAppsCount;
        // Example: 1 gives the singular text, 3 formats the plural text with "3" under the
        // invariant culture, and 0 gives the zero text. A negative count leaves the text
        // unchanged.
        if (selectedAppsCount == 1)
            SelectedAppsDescription =
                Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedOne;
        else if (selectedAppsCount > 1)
            SelectedAppsDescription =
                string.Format(CultureInfo.InvariantCulture,
                    Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedPlural,
                    selectedAppsCount);
        else if (selectedAppsCount == 0)
            SelectedAppsDescription =
                Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedApplications_WhenSelectedZero;
    }

    public async Task ToggleSelectAll()
    {
        // Example: with 2 of 3 selected, the flag is false, so all three become selected. With all
        // selected, all are cleared.
        var newIsSelected = !IsAllSelectedChecked;

        foreach (var app in _applicationList)
            app.IsSelected = newIsSelected;

        await OnApplicationsUpdated();
    }

    public void Localize(CultureInfo culture)
    {
        RefreshAppSplitTunnelingDescription(_selectedAppsCount, culture);
    }

    internal override async Task InitializeAsync()
    {
        var appSplitTunnelingSettings = await _userSettingsStorage.GetUserSettings();
        _isReverse = appSplitTunnelingSettings.ReverseAppSplitTunnelingEnabled;

        // Counts from the list that matches the stored mode, so the text agrees with the rows
        // loaded next.
        var selectedItems = _isReverse
            ? appSplitTunnelingSettings.ReverseApplications.Count(a => a.IsSelected)
            : appSplitTunnelingSettings.Applications.Count(a => a.IsSelected);
        RefreshAppSplitTunnelingDescription(selectedItems);

        await RefreshApplications();
    }

    private async Task OnApplicationsUpdated()
    {
        // The snapshot includes unselected rows, so unticked apps stay listed after the save.
        var userApplications = _applicationList
            .Select(a => new UserApplication(a.ApplicationName, a.ApplicationPath, a.IsSelected))
            .ToList();

        await _appSplitTunnelingService.SaveAndUpdateApplications(_isReverse, userApplications);

        // Raised after the save so the select-all box reflects the new state.
        NotifyOfPropertyChange(() => IsAllSelectedChecked);
    }

    private async Task RefreshApplications()
    {
        var splitTunnelingManagerApplications = (await _appSplitTunnelingService.GetAllApplications(_isReverse)).ToList();

        // The merge runs in three steps. First, rows already shown take the service's selection
        // state.
        foreach (var app in splitTunnelingManagerApplications)
            _applicationList.FindAppOrDefault(app.ApplicationPath)?.SetIsSelected(app.IsSelected);

        // Second, apps the service has but the local list lacks are added.
        var itemsToAdd = splitTunnelingManagerApplications
            .Where(a => _applicationList.ContainsApp(a.ApplicationPath) == false)
            .Select(a => new UserApplicationModel(a.ApplicationName, a.ApplicationPath, a.IsSelected))
            .ToArray();

        if (itemsToAdd.Any())
            _applicationList.AddRange(itemsToAdd);

        // Third, only selected rows the service no longer reports are removed. Unselected local
        // rows are kept.
        var itemsToRemove = _applicationList.Where(a =>
                a.IsSelected && splitTunnelingManagerApplications.Any(q => q.HasSamePath(a.ApplicationPath)) == false)
            .ToArray();

        if (itemsToRemove.Any())
            _applicationList.RemoveRange(itemsToRemove);

        NotifyOfPropertyChange(() => IsAllSelectedChecked);
    }

    private static string? GetApplicationName(string path)
    {
        try
        {
            // Prefers the version resource's description as the display name.
            var appName = FileVersionInfo.GetVersionInfo(path).FileDescription;
            if (!string.IsNullOrEmpty(appName)) return appName;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            Logger.Warn(ex, "Couldn't get application description from file '" + path + "'");
        }

        // Example: "C:\Tools\app.exe" becomes "app". Replace removes every ".exe" in the name, not
        // just a trailing one.
        return Path.GetFileName(path)?.Replace(".exe", string.Empty);
    }
}
