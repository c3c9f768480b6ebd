/*
 * Provides the row view model for one "scan completed" entry in the protection history list. The
 * title is chosen from a per-scan-type set of five translation keys, selected by the item's scan
 * state and whether any threats were found. External-device scans use the drive letter of the
 * first scanned path when one can be found. The description is the item's local time. When the
 * options allow it, clicking the row fetches the full scan and opens the details screen as a
 * modal.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Common.Options;
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.ViewModels;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;

namespace TelleRen.ProtectionHistory.ViewModels;

public class ScanCompletedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
   /// <summary>
   /// Each key set lists its keys in the record's order: completed with threats, completed without,
   /// cancelled with threats, cancelled without, and failed.
   /// </summary>
   private static readonly ScanTranslationKeys _quickScanKeys = new(
      "Antivirus_ProtectionHistory_QuickScanCompletedThreatsFound_Title",
      "Antivirus_ProtectionHistory_QuickScanCompletedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_QuickScanStoppedThreatsFound_Title",
      "Antivirus_ProtectionHistory_QuickScanStoppedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_QuickScanFailed_Title");

   private static readonly ScanTranslationKeys _fullScanKeys = new(
      "Antivirus_ProtectionHistory_FullScanCompletedThreatsFound_Title",
      "Antivirus_ProtectionHistory_FullScanCompletedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_FullScanStoppedThreatsFound_Title",
      "Antivirus_ProtectionHistory_FullScanStoppedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_FullScanFailed_Title");

   private static readonly ScanTranslationKeys _customScanKeys = new(
      "Antivirus_ProtectionHistory_CustomScanCompletedThreatsFound_Title",
      "Antivirus_ProtectionHistory_CustomScanCompletedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_CustomScanStoppedThreatsFound_Title",
      "Antivirus_ProtectionHistory_CustomScanStoppedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_CustomScanFailed_Title");

   private static readonly ScanTranslationKeys _externalScanKeys = new(
      "Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_Title",
      "Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_Title",
      "Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_Title",
      "Antivirus_ProtectionHistory_ExternalScanFailed_Title");

   /// <summary>
   /// Used for external scans when no drive letter can be found, so these keys take only the threat
   /// count.
   /// </summary>
   private static readonly ScanTranslationKeys _externalScanKeysNoDrive = new(
      "Antivirus_ProtectionHistory_ExternalScanCompletedThreatsFound_NoDrive_Title",
      "Antivirus_ProtectionHistory_ExternalScanCompletedNoThreatsFound_NoDrive_Title",
      "Antivirus_ProtectionHistory_ExternalScanStoppedThreatsFound_NoDrive_Title",
      "Antivirus_ProtectionHistory_ExternalScanStoppedNoThreatsFound_NoDrive_Title",
      "Antivirus_ProtectionHistory_ExternalScanFailed_NoDrive_Title"
   );

   private readonly ScanCompletedHistoryItem _item;
   private readonly IFileSystemService _fileSystemService;
   private readonly IAppNavigator _appNavigator;
   private readonly IScanClient _scanClient;

   public ScanCompletedHistoryItemViewModel(
      IEventAggregator eventAggregator,
      IAnalyticsController analyticsController,
      IFileSystemService fileSystemService,
      IAppNavigator appNavigator,
      IScanClient scanClient,
      AntivirusOptions antivirusOptions,
      ScanCompletedHistoryItem item)
      : base(eventAggregator, analyticsController)
   {
      _item = item;
      _appNavigator = appNavigator;
      _scanClient = scanClient;
      _fileSystemService = fileSystemService;
      Title = FormatTitle(item);
      // The default DateTime format under the invariant culture, after conversion to local time.
      Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
      // When history items are not clickable, ClickAction stays null; otherwise the delegate is
      // built once here and reused on every click.
      ClickAction = antivirusOptions.AreHistoryItemsClickable ? OpenDetails(item) : null;
   }

   public Func<Task>? ClickAction { get; }
   public ITranslation Title { get; }
   public string Description { get; }

   private Func<Task> OpenDetails(ScanCompletedHistoryItem item)
   {
      return async () =>
      {
         // The history item holds only the scan id, so the full scan is fetched on each click. If
         // no scan comes back, the click does nothing.
         var scan = (await _scanClient.GetScan(item.ScanId)).GetValueOrDefault();
         if (scan is null)
            return;

         // The threat count and time come from the history item, while the details screen reads
         // the start date, end date and abort flags from the fetched scan.
         await _appNavigator.OpenScreen<ScanCompletedHistoryItemDetailsViewModel>(RouterType.Modal,
            new ScanResultDetails
            {
               ThreatCount = item.TotalThreatsFound,
               Scan = scan,
               Time = item.Time,
            });
      };
   }


   private ITranslation FormatTitle(ScanCompletedHistoryItem item)
   {
      // Runs in the constructor, so a scan type not listed here throws while the row is being
      // created.
      return item.ScanType switch
      {
         ScanType.Quick => GetQuickScanTranslation(item.TotalThreatsFound),
         ScanType.Full => GetFullScanTranslation(item.TotalThreatsFound),
         ScanType.SelectedFiles => GetCustomScanTranslation(item.TotalThreatsFound),
         ScanType.ExternalDevice => GetExternalScanTranslation(item.TotalThreatsFound),
         _ => throw EnumExtensions.InvalidEnumException(item.ScanType)
      };
   }

   private ITranslation GetQuickScanTranslation(long totalThreats)
   {
      return GetTranslationByState(_quickScanKeys, totalThreats);
   }

   private ITranslation GetFullScanTranslation(long totalThreats)
   {
      return GetTranslationByState(_fullScanKeys, totalThreats);
   }

   private ITranslation GetCustomScanTranslation(long totalThreats)
   {
      return GetTranslationByState(_customScanKeys, totalThreats);
   }

   /// <summary>
   /// With a drive letter, the letter is the first format argument and the threat count the second;
   /// without one, only the count is passed.
   /// </summary>
   private ITranslation GetExternalScanTranslation(long totalThreats)
   {
      string driveLetter = ParseExternalDriveLetter();
      if (!string.IsNullOrWhiteSpace(driveLetter))
      {
         return GetTranslationByState(_externalScanKeys, driveLetter, totalThreats);
      }
      return GetTranslationByState(_externalScanKeysNoDrive, totalThreats);

   }

   /// <summary>
   /// The args are passed only as format arguments. The choice between the threat and no-threat
   /// keys always uses _item.TotalThreatsFound. FailedToStart and Unknown share the failed key, and
   /// any other state throws.
   /// </summary>
   private ITranslation GetTranslationByState(ScanTranslationKeys keys, params object[] args)
   {
      return _item.ScanState switch
      {
         ScanState.Completed => _item.TotalThreatsFound > 0
            ? GetTranslation(keys.CompletedThreats, args)
            : GetTranslation(keys.CompletedNoThreats, args),

         ScanState.Cancelled => _item.TotalThreatsFound > 0
            ? GetTranslation(keys.CancelledThreats, args)
            : GetTranslation(keys.CancelledNoThreats, args),

         ScanState.FailedToStart or ScanState.Unknown => GetTranslation(keys.Failed, args),

         _ => throw EnumExtensions.InvalidEnumException(_item.ScanState)
      };
   }

   private string ParseExternalDriveLetter()
   {
      // Only the first scan path is used. An empty path array gives an empty string, which sends
      // the caller to the NoDrive keys.
      return _item.ScanPaths.Length == 0 ? string.Empty : _fileSystemService.GetDriveLetter(_item.ScanPaths[0]);
   }

   /// <summary>
   /// A positional record, so the order of the constructor arguments above decides which key goes
   /// to which state.
   /// </summary>
   private record ScanTranslationKeys(
      string CompletedThreats,
      string CompletedNoThreats,
      string CancelledThreats,
      string CancelledNoThreats,
      string Failed);
}
