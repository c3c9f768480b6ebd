/*
 * Keeps the scan exclusions (files and folders) and web exclusions shown on the exclusions screen.
 * ScreenOpened loads both lists from the exclusion client and then selects the File type. After
 * that, the lists change through the added and removed events it handles. The Delete methods only
 * ask the client to remove an item; the shown list changes when a removed event is handled. Files
 * and folders share one backing collection, which Exclusions filters by ExclusionType. Changes
 * call UpdateUi to notify the bound computed properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Exclusions.ViewModels;

public class ExclusionListViewModel : AppScreen, IHandle<ScanExclusionsAdded>, IHandle<ScanExclusionRemoved>,
    IHandle<WebExclusionAdded>, IHandle<WebExclusionRemoved>
{
    private readonly IExclusionClient _exclusionClient;
    /// <summary>
    /// Holds both file and folder exclusions. Exclusions filters it, and the scan handlers add to
    /// and remove from it.
    /// </summary>
    private ObservableCollection<ScanExclusion> _excludedFiles;
    private ExclusionType _exclusionType;
    private ObservableCollection<WebExclusion> _webExclusions;

    public ExclusionListViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExclusionClient exclusionClient)
        : base(eventAggregator, analyticsController)
    {
        _excludedFiles = new ObservableCollection<ScanExclusion>();
        _webExclusions = new ObservableCollection<WebExclusion>();

        _exclusionClient = exclusionClient;
    }

    public ExclusionType ExclusionType
    {
        get => _exclusionType;
        set
        {
            Set(ref _exclusionType, value);
            UpdateUi();
        }
    }

    public ObservableCollection<ScanExclusion> Exclusions
    {
        // Builds a new filtered collection on every read, so edits made to the returned collection
        // are not kept. Any type other than Folder, Website included, takes the files branch.
        get => ExclusionType == ExclusionType.Folder ? GetExcludedFolders().ToObservableCollection() : GetExcludedFiles().ToObservableCollection();
        // The setter replaces the backing collection with the whole unfiltered set, as
        // RefreshExclusions does.
        set => Set(ref _excludedFiles, value);
    }

    public ObservableCollection<WebExclusion> WebExclusions
    {
        get => _webExclusions;
        set => Set(ref _webExclusions, value);
    }

    /// <summary>
    /// Each read rebuilds the filtered collection through the Exclusions getter.
    /// </summary>
    public bool AnyExclusions => Exclusions.Any();
    public bool AnyWebExclusions => WebExclusions.Any();

    public Task HandleAsync(ScanExclusionRemoved message, CancellationToken cancellationToken)
    {
        // Matches by FilePath and removes only the first match, so a duplicate entry with the same
        // path stays.
        var exclusion = _excludedFiles.FirstOrDefault(a => a.FilePath == message.FilePath);
        if (exclusion is null)
        {
            return Task.CompletedTask;
        }

        _excludedFiles.Remove(exclusion);

        UpdateUi();

        return Task.CompletedTask;
    }

    public Task HandleAsync(ScanExclusionsAdded message, CancellationToken cancellationToken)
    {
        // Items are appended as given, with no duplicate check.
        foreach (var exclusion in message.AddedExclusions)
        {
            _excludedFiles.Add(exclusion);
        }

        UpdateUi();

        return Task.CompletedTask;
    }

    public Task HandleAsync(WebExclusionAdded message, CancellationToken cancellationToken)
    {
        var exclusion = CreateWebExclusion(message.Id, message.Url, message.Domain, message.Type);

        WebExclusions.Add(exclusion);
        UpdateUi();

        return Task.CompletedTask;
    }

    public Task HandleAsync(WebExclusionRemoved message, CancellationToken cancellationToken)
    {
        // Remove compares items with Equals, so this fresh instance removes a listed item only if
        // WebExclusion's equality compares field values.
        var exclusion = CreateWebExclusion(message.Id, message.Url, message.Domain, message.Type);

        WebExclusions.Remove(exclusion);
        UpdateUi();

        return Task.CompletedTask;
    }

    public async Task Delete(ScanExclusion file)
    {
        await _exclusionClient.RemoveScanExclusion(file.FilePath);
    }

    public async Task DeleteWebExclusion(WebExclusion exclusion)
    {
        await _exclusionClient.RemoveWebExclusion(exclusion.Id);
    }

    public void SwitchExclusionType(ExclusionType type)
    {
        // The ExclusionType setter already raises these notifications; this call raises them
        // again.
        ExclusionType = type;
        UpdateUi();
    }

    internal override async Task ScreenOpened()
    {
        await RefreshExclusions();

        // The setter calls UpdateUi even when the type is already File, so the freshly loaded
        // lists are announced to the view.
        ExclusionType = ExclusionType.File;
    }

    private IEnumerable<ScanExclusion> GetExcludedFolders()
    {
        return _excludedFiles.Where(a => IsDirectory(a.FilePath));
    }

    private IEnumerable<ScanExclusion> GetExcludedFiles()
    {
        return _excludedFiles.Where(a => !IsDirectory(a.FilePath)).ToObservableCollection();
    }

    /// <summary>
    /// A path counts as a folder only when it ends with the platform separator, e.g. "C:\Temp\" is
    /// a folder and "C:\Temp\a.txt" is a file. The settings screens store folder paths with a
    /// trailing separator for this reason.
    /// </summary>
    private static bool IsDirectory(string path) =>
        path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.InvariantCulture);

    /// <summary>
    /// OnSuccess runs its action only when the call succeeds, so a failed call leaves that list as
    /// it was.
    /// </summary>
    private async Task RefreshExclusions()
    {
        (await _exclusionClient.GetScanExclusions())
            .OnSuccess(exclusions => Exclusions = exclusions.ToObservableCollection());

        (await _exclusionClient.GetWebExclusions())
            .OnSuccess(exclusions => { WebExclusions = exclusions.ToObservableCollection(); });
    }

    /// <summary>
    /// Exclusions and the Any properties are computed rather than stored, so the view learns of
    /// changes only through these explicit notifications.
    /// </summary>
    private void UpdateUi()
    {
        NotifyOfPropertyChange(nameof(Exclusions));
        NotifyOfPropertyChange(nameof(WebExclusions));
        NotifyOfPropertyChange(nameof(AnyExclusions));
        NotifyOfPropertyChange(nameof(AnyWebExclusions));
    }

    private static WebExclusion CreateWebExclusion(int id, string url, string? domain, WebExclusionType type)
    {
        return new WebExclusion()
        {
            Id = id,
            Url = url,
            Domain = domain,
            Type = type
        };
    }
}
