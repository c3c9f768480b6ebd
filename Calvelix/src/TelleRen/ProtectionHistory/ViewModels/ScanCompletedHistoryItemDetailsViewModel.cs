/*
 * Builds the modal details screen for one finished scan from a ScanResultDetails value. The
 * constructor works everything out once: a scan counts as completed only if it neither failed to
 * start nor was aborted, and that flag plus the threat count choose the header style, header text,
 * title, description and footer buttons. None of these values change afterwards. Only the threat
 * list is loaded later: ScreenOpened asks the threat client for the scan's threats and replaces
 * ScanThreats, which until then holds an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using TelleRen.ProtectionHistory.Models;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Threats.Mappers;
using TelleRen.Threats.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Common.Controls;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using Threat = TelleRen.Threats.Models.Threat;

namespace TelleRen.ProtectionHistory.ViewModels;

using Scan = Calvelix.AntivirusService.Contracts.Scanning.Models.Scan;

public class ScanCompletedHistoryItemDetailsViewModel : AppScreen, IWithHeader, IWithFooter
{
    private readonly IAppNavigator _appNavigator;
    private readonly IThreatClient _threatClient;
    /// <summary>
    /// Kept so ScreenOpened can read the scan id after construction.
    /// </summary>
    private readonly ScanResultDetails _scanResultDetails;

    public ScanCompletedHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        IThreatClient threatClient,
        ScanResultDetails scanResultDetails)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        _threatClient = threatClient;

        Scan = scanResultDetails.Scan;
        _scanResultDetails = scanResultDetails;
        // The count comes from the details object, not from the threat list loaded later, so the
        // title and buttons can disagree with the rows shown if the two sources differ.
        ThreatsFoundCount = scanResultDetails.ThreatCount;

        var hasThreats = ThreatsFoundCount > 0;
        FooterModel = CreateNavigationFooterModel(hasThreats);

        // The property pattern is true only when both flags are false, so a scan that was aborted,
        // or never started, is treated as stopped by every translation method below.
        var scanCompleted = scanResultDetails.Scan is { FailedToStart: false, WasAborted: false };

        ContentHeaderType = GetContentHeaderType(hasThreats, scanCompleted);
        HeaderModel = CreateNavigationHeaderModel(scanResultDetails.Scan, scanCompleted);

        // Seconds between start and end; for example, a start at 10:00:00 and an end at 10:02:30
        // give 150. If the scan has no end date the duration is 0.
        ScanDuration = scanResultDetails.Scan.EndDate.HasValue
            ? (scanResultDetails.Scan.EndDate.Value - scanResultDetails.Scan.StartDate).TotalSeconds
            : 0;

        TitleTranslation = GetTitleTranslation(scanCompleted, ThreatsFoundCount);
        DescriptionTranslation = GetDescriptionTranslation(scanCompleted, ThreatsFoundCount);

        // Starts as an empty list so bindings have a value before ScreenOpened finishes. AddTo
        // ties the property's disposal to the screen's Disposable.
        ScanThreats = new ReactiveProperty<IReadOnlyList<Threat>>(Array.Empty<Threat>())
            .AddTo(Disposable);
    }

    public ITranslation TitleTranslation { get; }
    public ITranslation DescriptionTranslation { get; }
    public long ThreatsFoundCount { get; }
    public double ScanDuration { get; }
    public Scan Scan { get; }

    public IReactiveProperty<IReadOnlyList<Threat>> ScanThreats { get; }
    public ContentHeaderType ContentHeaderType { get; }
    public NavigationScreenFooterModel FooterModel { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override async Task ScreenOpened()
    {
        // Loaded on open rather than in the constructor, because the call is asynchronous.
        var result = await _threatClient.GetScanThreats(_scanResultDetails.Scan.Id);
        // If the call yields no value, the empty array fallback produces an empty list instead of
        // an error. Each service contract threat is mapped to the app's own Threat type, and
        // ToArray materializes the list before it is assigned.
        ScanThreats.Value = result.GetValueOrDefault(Array.Empty<Calvelix.AntivirusService.Contracts.Quarantine.Models.Threat>())
            .Select(a => a.ToInternal()).ToArray();
    }

    private NavigationScreenHeaderModel CreateNavigationHeaderModel(Scan scan, bool scanCompleted)
    {
        return new NavigationScreenHeaderModel()
        {
            HeaderText = GetHeaderTranslation(scan.Type, scanCompleted, scan.EndDate ?? default)
        };
    }

    private static ContentHeaderType GetContentHeaderType(bool hasThreats, bool scanCompleted)
    {
        // Success only for a completed scan with zero threats; an aborted scan with 0 threats, or
        // a completed scan with 2 threats, both give Warning.
        return scanCompleted && !hasThreats ? ContentHeaderType.Success : ContentHeaderType.Warning;
    }

    private NavigationScreenFooterModel CreateNavigationFooterModel(bool hasThreats)
    {
        // The "GotIt" action, which goes back to the previous router, is shared by both footer
        // variants as the primary action.
        var footerItem =
            (GetTranslation("GotIt"), new Func<Task>(async () => { await _appNavigator.GoToPreviousRouter(); }));

        if (!hasThreats)
            return new NavigationScreenFooterModel()
            {
                PrimaryAction = footerItem
            };

        // With at least one threat, a tertiary action is added that opens the quarantine screen.
        return new NavigationScreenFooterModel()
        {
            PrimaryAction = footerItem,
            TertiaryAction = (GetTranslation("Antivirus_ProtectionHistory_ScanResult_Details_ReviewQuarantine"),
                new Func<Task>(async () => { await _appNavigator.OpenScreen<QuarantineViewModel>(); }))
        };
    }

    /// <summary>
    /// Completed with no threats gives an empty static text, completed with threats gives one
    /// description, and stopped scans get their own two descriptions. The final EmptyTranslation is
    /// reached only if the count is negative.
    /// </summary>
    private ITranslation GetDescriptionTranslation(bool scanCompleted, long threatsFoundCount)
    {
        if (scanCompleted)
        {
            if (threatsFoundCount == 0)
            {
                return new StaticTranslation("");
            }

            return GetTranslation("Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Description");
        }

        if (threatsFoundCount == 0)
        {
            return GetTranslation("Antivirus_ProtectionHistory_ScanStoppedNoThreats_Details_Description");
        }

        if (threatsFoundCount > 0)
        {
            return GetTranslation("Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Description");
        }

        return new EmptyTranslation();
    }

    private ITranslation GetHeaderTranslation(ScanType itemScanType, bool scanCompleted, DateTime dateTime)
    {
        // The time is converted to local time and formatted with the invariant "D" long-date
        // pattern, so month and day names do not follow the UI language.
        var date = dateTime.ToLocalTime().ToString("D", System.Globalization.CultureInfo.InvariantCulture);

        // Each scan type has a completed key and a stopped key, and both take the formatted date
        // as their argument.
        switch (itemScanType)
        {
            case ScanType.Quick:
                if (scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_QuickScanCompleted_Header", date);
                if (!scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_QuickScanStopped_Header", date);
                break;
            case ScanType.Full:
                if (scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_FullScanCompleted_Header", date);
                if (!scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_FullScanStopped_Header", date);
                break;
            case ScanType.SelectedFiles:
                if (scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_CustomScanCompleted_Header", date);
                if (!scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_CustomScanStopped_Header", date);
                break;
            case ScanType.ExternalDevice:
                if (scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_ExternalStorageScanCompleted_Header", date);
                if (!scanCompleted)
                    return GetTranslation("Antivirus_ProtectionHistory_ExternalStorageScanStopped_Header", date);
                break;
        }

        // Scan types without a case here fall through to an empty header instead of throwing.
        return new EmptyTranslation();
    }

    /// <summary>
    /// The threats-found titles receive the count as a format argument; the no-threats titles take
    /// no arguments. A negative count falls through to EmptyTranslation.
    /// </summary>
    private ITranslation GetTitleTranslation(bool scanCompleted, long threatsFoundCount)
    {
        if (scanCompleted)
        {
            if (threatsFoundCount == 0)
            {
                return GetTranslation("Antivirus_ProtectionHistory_ScanCompletedNoThreatsFound_Details_Title");
            }

            if (threatsFoundCount > 0)
            {
                return GetTranslation("Antivirus_ProtectionHistory_ScanCompletedThreatsFound_Details_Title",
                    threatsFoundCount);
            }
        }
        else
        {
            if (threatsFoundCount == 0)
            {
                return GetTranslation("Antivirus_ProtectionHistory_ScanStoppedNoThreatsFound_Details_Title");
            }

            if (threatsFoundCount > 0)
            {
                return GetTranslation("Antivirus_ProtectionHistory_ScanStoppedThreatsFound_Details_Title",
                    threatsFoundCount);
            }
        }

        return new EmptyTranslation();
    }
}
