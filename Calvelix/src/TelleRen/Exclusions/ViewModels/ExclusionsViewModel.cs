/*
 * Hosts a second exclusions screen with a header, built around the injected
 * ExclusionListViewModel. Its Exclude works like the settings screen's: Website opens the
 * exclude-website dialog, while File or Folder picks paths through the file dialogs and adds them
 * in one client call. It builds no footer. ScreenOpened awaits the list's load so the lists are
 * filled when the screen shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.FileSystem;
using Dialogs = Calvelix.Dialogs;
using Translations = Calvelix.Application.Resources.Texts;

namespace TelleRen.Exclusions.ViewModels;

public class ExclusionsViewModel : AppScreen, IWithHeader
{
    private readonly IExclusionClient _exclusionClient;
    private readonly IFileDialogManager _fileDialogManager;
    private readonly Dialogs.ILegacyAntivirusDialogManager _dialogManager;

    public ExclusionsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IFileDialogManager fileDialogManager,
        Dialogs.ILegacyAntivirusDialogManager dialogManager,
        IExclusionClient exclusionClient,
        ExclusionListViewModel exclusionListViewModel
    ) : base(eventAggregator, analyticsController)
    {
        _fileDialogManager = fileDialogManager;
        _dialogManager = dialogManager;
        _exclusionClient = exclusionClient;
        ExclusionListViewModel = exclusionListViewModel;

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Translations.Antivirus_Exclusions_Header_Text))
        };
    }

    /// <summary>
    /// The setter allows the list to be replaced; a replacement is loaded only when ScreenOpened
    /// runs again.
    /// </summary>
    public ExclusionListViewModel ExclusionListViewModel { get; set; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task Exclude()
    {
        if (ExclusionListViewModel.ExclusionType == ExclusionType.Website)
        {
            await ExcludeWebsite();
            return;
        }

        await ExcludeFilesAndFolders();
    }

    internal override async Task ScreenOpened()
    {
        await ExclusionListViewModel.ScreenOpened();
    }

    private async Task ExcludeFilesAndFolders()
    {
        // Any type other than File or Folder produces an empty array, which is still sent to the
        // client.
        var exclusions = ExclusionListViewModel.ExclusionType switch
        {
            ExclusionType.File => SelectFilesForExclusion(),
            ExclusionType.Folder => SelectedDirectoriesForExclusion(),
            _ => Array.Empty<ScanExclusion>()
        };

        var scanExclusions = exclusions.ToArray();
        await _exclusionClient.AddScanExclusions(scanExclusions);
    }

    private async Task ExcludeWebsite()
    {
        await _dialogManager.LegacyShowExcludeWebsite();
    }

    private IEnumerable<ScanExclusion> SelectFilesForExclusion()
    {
        var fileNames = _fileDialogManager.GetFileNames();
        return fileNames.Select(CreateScanExclusion);
    }

    private IEnumerable<ScanExclusion> SelectedDirectoriesForExclusion()
    {
        // The trailing separator makes ExclusionListViewModel class this path as a folder.
        var path = _fileDialogManager.GetDirectoryPath().EnsureEndsWithDirectorySeparator();
        var exclusion = new ScanExclusion { FilePath = path, FileName = GetDirectoryName(path) };

        return new List<ScanExclusion> { exclusion };
    }

    /// <summary>
    /// The separator is stripped before GetFileName, which returns an empty name for a path ending
    /// in a separator. A drive root such as "D:\" still gives no name, so the stripped path "D:" is
    /// used.
    /// </summary>
    private static string GetDirectoryName(string path)
    {
        var fileName = Path.GetFileName(path.EnsureEndsWithoutDirectorySeparator());

        // Only an empty name falls back to the path here; a whitespace name is kept as it is.
        return !string.IsNullOrEmpty(fileName) ? fileName : path.EnsureEndsWithoutDirectorySeparator();
    }

    /// <summary>
    /// The display name is the last path segment, e.g. "C:\Docs\a.txt" gives "a.txt".
    /// </summary>
    private static ScanExclusion CreateScanExclusion(string path) => new()
    {
        FilePath = path,
        FileName = Path.GetFileName(path)
    };
}
