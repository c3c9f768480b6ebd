/*
 * Hosts the exclusion settings screen: header text, a footer whose Add action runs Exclude, and
 * the injected ExclusionListViewModel that holds the lists. Exclude reads the list's current
 * ExclusionType. Website opens the exclude-website dialog; File or Folder collects paths from the
 * file dialogs and sends them in one AddScanExclusions call. Nothing is added to the shown list
 * here, since the list changes through its own event handlers. ScreenOpened delegates to the list
 * so it loads its data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.FileSystem;
using Dialogs = Calvelix.Dialogs;
using Translations = Calvelix.Application.Resources.Texts;

namespace TelleRen.Exclusions.ViewModels;

public class ExclusionSettingsViewModel : AppScreen, IWithHeader, IWithFooter
{
    private readonly IExclusionClient _exclusionClient;
    private readonly IFileDialogManager _fileDialogManager;
    private readonly Dialogs.ILegacyAntivirusDialogManager _dialogManager;

    public ExclusionSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ExclusionListViewModel exclusionsViewModel,
        IExclusionClient exclusionClient,
        IFileDialogManager fileDialogManager,
        Dialogs.ILegacyAntivirusDialogManager dialogManager
    ) : base(eventAggregator, analyticsController)
    {
        ExclusionsViewModel = exclusionsViewModel;
        _exclusionClient = exclusionClient;
        _fileDialogManager = fileDialogManager;
        _dialogManager = dialogManager;

        // The footer's secondary action pairs the Add label with an async lambda that runs
        // Exclude.
        FooterModel = new NavigationScreenFooterModel
        {
            SecondaryAction = (GetTranslation(nameof(Translations.Add)), async () => await Exclude())
        };

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Translations.Antivirus_Settings_Exclusions_Title))
        };
    }

    public ExclusionListViewModel ExclusionsViewModel { get; }
    public NavigationScreenFooterModel FooterModel { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task Exclude()
    {
        if (ExclusionsViewModel.ExclusionType == ExclusionType.Website)
        {
            await ExcludeWebsite();
            return;
        }

        await ExcludeFilesAndFolders();
    }

    internal override Task ScreenOpened()
    {
        return ExclusionsViewModel.ScreenOpened();
    }

    private async Task ExcludeWebsite()
    {
        await _dialogManager.LegacyShowExcludeWebsite();
    }

    private async Task ExcludeFilesAndFolders()
    {
        // Any type other than File or Folder produces an empty array.
        var exclusions = ExclusionsViewModel.ExclusionType switch
        {
            ExclusionType.File => SelectFilesForExclusion(),
            ExclusionType.Folder => SelectedDirectoriesForExclusion(),
            _ => Array.Empty<ScanExclusion>()
        };

        // ToArray runs the lazy Select so the client receives a fixed array; an empty selection
        // still results in a call with an empty array.
        var scanExclusions = exclusions.ToArray();
        await _exclusionClient.AddScanExclusions(scanExclusions);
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

    private static string GetDirectoryName(string path)
    {
        // GetFileName reads the path without its trailing separator; where that still gives no
        // name the path without it is used, e.g. "C:\" gives "C:".
        var fileName = Path.GetFileName(path.EnsureEndsWithoutDirectorySeparator());

        if (!string.IsNullOrWhiteSpace(fileName))
        {
            return fileName;
        }

        return path.EnsureEndsWithoutDirectorySeparator();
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
