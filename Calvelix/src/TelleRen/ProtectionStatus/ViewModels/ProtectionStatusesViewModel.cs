/*
 * Supplies the per-protection rows under the protection status screen. Each row shows an on/off
 * label for realtime protection, web protection or scheduled scans, and the scheduled-scans row
 * gets a title naming which scan kind is active. The constructor resolves the fixed translations
 * and subscribes to the model's ProtectionStatusChanged event. InitializeAsync computes the labels
 * for the first display, and each later change recomputes them through RefreshProtectionStatus.
 */
using Caliburn.Micro;
using TelleRen.ProtectionStatus.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
#nullable enable

namespace TelleRen.ProtectionStatus.ViewModels;

public class ProtectionStatusesViewModel : AppScreen
{
    private readonly ITranslation _protectionStateOnTranslation;
    private readonly ITranslation _protectionStateOffTranslation;
    private readonly ITranslation _scheduledScansTitleTranslation;
    private readonly ITranslation _scheduledFullScanTranslation;
    private readonly ITranslation _scheduledQuickScanTranslation;
    private ITranslation _realtimeProtectionStatusTranslation = default!;
    private ITranslation _webProtectionStatusTranslation = default!;
    private ITranslation _scheduledScanStatusTranslation = default!;
    private ITranslation _scheduledScansTranslation = default!;

    public ProtectionStatusesViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IProtectionStatusModel protectionStatusModel
        ) : base(eventAggregator, analyticsController)
    {
        _protectionStateOnTranslation = GetTranslation("Antivirus_ProtectionStatus_ProtectionStateOn");
        _protectionStateOffTranslation = GetTranslation("Antivirus_ProtectionStatus_ProtectionStateOff");
        _scheduledScansTitleTranslation = GetTranslation("Antivirus_ProtectionStatus_ScheduledScans");
        _scheduledFullScanTranslation = GetTranslation("Antivirus_ProtectionStatus_ScheduledFullScan");
        _scheduledQuickScanTranslation = GetTranslation("Antivirus_ProtectionStatus_ScheduledQuickScan");
        // These two row titles never depend on the protection state, so their properties are
        // get-only and set only here.
        RealtimeProtectionTranslation = GetTranslation("Antivirus_ProtectionStatus_RealtimeProtection");
        WebProtectionTranslation = GetTranslation("Antivirus_ProtectionStatus_WebProtection");
        ProtectionStatus = protectionStatusModel;
        ProtectionStatus.ProtectionStatusChanged += (_, _) => RefreshProtectionStatus();
    }

    public IProtectionStatusModel ProtectionStatus { get; }
    public ITranslation RealtimeProtectionTranslation { get; }
    public ITranslation WebProtectionTranslation { get; }
    public ITranslation ScheduledScansTranslation { get => _scheduledScansTranslation; set => Set(ref _scheduledScansTranslation, value); }
    public ITranslation RealtimeProtectionStatusTranslation { get => _realtimeProtectionStatusTranslation; set => Set(ref _realtimeProtectionStatusTranslation, value); }
    public ITranslation WebProtectionStatusTranslation { get => _webProtectionStatusTranslation; set => Set(ref _webProtectionStatusTranslation, value); }
    public ITranslation ScheduledScanStatusTranslation { get => _scheduledScanStatusTranslation; set => Set(ref _scheduledScanStatusTranslation, value); }

    internal override Task InitializeAsync()
    {
        RefreshProtectionStatus();
        return Task.CompletedTask;
    }

    private void RefreshProtectionStatus()
    {
        ScheduledScansTranslation = GetScheduledScansTranslation();
        RealtimeProtectionStatusTranslation = GetProtectionStatusValue(ProtectionStatus.IsRealtimeProtectionOn);
        WebProtectionStatusTranslation = GetProtectionStatusValue(ProtectionStatus.IsWebProtectionOn);
        // Uses the model's derived AreScheduledScansOn, so this row reads on if either scheduled
        // scan kind is on.
        ScheduledScanStatusTranslation = GetProtectionStatusValue(ProtectionStatus.AreScheduledScansOn);
    }

    /// <summary>
    /// Names a single scan kind only when exactly one is on. Full false with quick true gives the
    /// quick-scan title, and full true with quick false falls through to the full-scan title. Both
    /// on or both off give the generic scheduled-scans title.
    /// </summary>
    private ITranslation GetScheduledScansTranslation() => (ProtectionStatus.IsScheduledFullScanOn, ProtectionStatus.IsScheduledQuickScanOn) switch
    {
        (true, true) or (false, false) => _scheduledScansTitleTranslation,
        (false, _) => _scheduledQuickScanTranslation,
        _ => _scheduledFullScanTranslation
    };

    /// <summary>
    /// False maps to the off label, and true reaches the on label through the discard arm.
    /// </summary>
    private ITranslation GetProtectionStatusValue(bool isOn) => isOn switch
    {
        false => _protectionStateOffTranslation,
        _ => _protectionStateOnTranslation,
    };
}
