/*
 * Drives the main antivirus protection status screen: a headline, an optional description and an
 * optional turn-on button text, all chosen from the protection status model. The constructor
 * resolves every translation up front, subscribes to the model's ProtectionStatusChanged event and
 * wires the settings command. InitializeAsync computes the text once for the first display, and
 * each later model change recomputes it through RefreshProtectionStatus. TurnOnProtections checks
 * for other antivirus products before asking the protection status client to start all
 * protections. NavigateToSettings opens the antivirus settings screen as a modal.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Settings.ViewModels;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using Calvelix.Dialogs;
using System.Threading.Tasks;
using TelleRen.ProtectionStatus.Models;



#nullable enable

namespace TelleRen.ProtectionStatus.ViewModels;

public class ProtectionStatusViewModel : AppScreen
{
    private readonly ILegacyAntivirusDialogManager _dialogManager;
    private readonly IAntivirusProductsProvider _antivirusProductsProvider;
    private readonly IProtectionStatusClient _protectionStatusClient;
    private readonly IAppNavigator _appNavigator;

    private readonly ITranslation _turnOnProtectionsTranslation;
    private readonly ITranslation _turnOnProtectionTranslation;

    private readonly ITranslation _allProtectionsOffTranslation;
    private readonly ITranslation _allProtectionsOnTranslation;
    private readonly ITranslation _someProtectionsOffTranslation;
    private readonly ITranslation _realtimeOffTranslation;
    private readonly ITranslation _webProtectionOffTranslation;
    private readonly ITranslation _scheduledScansOffTranslation;
    private readonly ITranslation _turningOnScheduledScansTranslation;
    private readonly ITranslation _turningOnWebProtectionTranslation;
    private readonly ITranslation _turningOnRealtimeProtectionTranslation;

    private readonly ITranslation _turningOnProtectionsTranslation;
    private readonly ITranslation _protectionsOnTranslation;

    private ITranslation _realtimeProtectionStatusTranslation = default!;
    private ITranslation _webProtectionStatusTranslation = default!;
    private ITranslation _scheduledScanStatusTranslation = default!;
    private ITranslation _protectionStatusTranslation = default!;
    private ITranslation _protectionStatusDescriptionTranslation = default!;
    private ITranslation _enableProtectionsTranslation = default!;
    private ITranslation _scheduledScansTranslation = default!;

    public ProtectionStatusViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyAntivirusDialogManager dialogManager,
        IProtectionStatusClient protectionStatusClient,
        IAntivirusProductsProvider antivirusProductsProvider,
        IProtectionStatusModel protectionStatusModel,
        IAppNavigator appNavigator,
        ProtectionStatusesViewModel protectionStatuses
        ) : base(eventAggregator, analyticsController)
    {
        // Translations are looked up once by key here. RefreshProtectionStatus only chooses among
        // these instances and never reloads them.
        _turnOnProtectionsTranslation = GetTranslation("Antivirus_ProtectionStatus_TurnOnProtections");
        _turnOnProtectionTranslation = GetTranslation("Antivirus_ProtectionStatus_TurnOnProtection");
        _allProtectionsOffTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleAllProtectionsOff");
        _allProtectionsOnTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateProtectionsOn");
        _someProtectionsOffTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleSomeProtectionsOff");
        _realtimeOffTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleRealtimeOff");
        _webProtectionOffTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleWebProtectionOff");
        _scheduledScansOffTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleScheduledScansOff");
        _turningOnScheduledScansTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnScheduledScans");
        _turningOnWebProtectionTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnWebProtection");
        _turningOnRealtimeProtectionTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateTitleTurningOnRealtimeProtection");
        _turningOnProtectionsTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateDescriptionTurningOnProtections");
        _protectionsOnTranslation = GetTranslation("Antivirus_ProtectionStatus_SafetyStateDescriptionProtectionsOn");
        _dialogManager = dialogManager;
        _antivirusProductsProvider = antivirusProductsProvider;
        _appNavigator = appNavigator;
        ProtectionStatuses = protectionStatuses;
        _protectionStatusClient = protectionStatusClient;
        ProtectionStatus = protectionStatusModel;
        // Without this subscription, the text would stay at whatever InitializeAsync computed. The
        // lambda ignores sender and args and recomputes all three texts.
        ProtectionStatus.ProtectionStatusChanged += (_, _) => RefreshProtectionStatus();
        NavigateToSettingsCommand = new AsyncRelayCommand(NavigateToSettings);
    }

    public AsyncRelayCommand NavigateToSettingsCommand { get; set; }

    public IProtectionStatusModel ProtectionStatus { get; }
    /// <summary>
    /// Child view model for the per-protection rows. It subscribes to the model it was constructed
    /// with and refreshes itself.
    /// </summary>
    public ProtectionStatusesViewModel ProtectionStatuses { get; }
    public ITranslation ScheduledScansTranslation { get => _scheduledScansTranslation; set => Set(ref _scheduledScansTranslation, value); }
    public ITranslation ProtectionStatusTranslation { get => _protectionStatusTranslation; set => Set(ref _protectionStatusTranslation, value); }
    public ITranslation ProtectionStatusDescriptionTranslation { get => _protectionStatusDescriptionTranslation; set => Set(ref _protectionStatusDescriptionTranslation, value); }
    public ITranslation TurnOnProtectionsTranslation { get => _enableProtectionsTranslation; set => Set(ref _enableProtectionsTranslation, value); }
    public ITranslation RealtimeProtectionStatusTranslation { get => _realtimeProtectionStatusTranslation; set => Set(ref _realtimeProtectionStatusTranslation, value); }
    public ITranslation WebProtectionStatusTranslation { get => _webProtectionStatusTranslation; set => Set(ref _webProtectionStatusTranslation, value); }
    public ITranslation ScheduledScanStatusTranslation { get => _scheduledScanStatusTranslation; set => Set(ref _scheduledScanStatusTranslation, value); }

    /// <summary>
    /// Backs the turn-on button. When realtime protection is off and the products provider reports
    /// any other antivirus product, only the warning dialog is shown. The method then returns
    /// without starting protections or sending analytics. When realtime protection is already on,
    /// the product check is skipped entirely.
    /// </summary>
    public async Task TurnOnProtections()
    {
        if (ProtectionStatus.IsRealtimeProtectionOn is false)
        {
            var products = _antivirusProductsProvider.GetAntivirusProducts();

            if (products.Any())
            {
                await _dialogManager.LegacyShowRealtimeOtherAvDetectedWarning(products);
                return;
            }
        }

        // The awaited call only starts turning protections on. This method does not update the
        // model itself.
        await _protectionStatusClient.StartTurningOnAllProtections();

        // Analytics is started without being awaited, and only after the client call has
        // completed.
        AnalyticsController.TriggerButtonClickEvent("TurnOnAVProtections").Forget();
    }

    internal override Task InitializeAsync()
    {
        RefreshProtectionStatus();
        return Task.CompletedTask;
    }

    private async Task NavigateToSettings()
    {
        // Analytics runs only after the task from OpenScreen finishes.
        await _appNavigator.OpenScreen<AntivirusSettingsViewModel>(RouterType.Modal);
        AnalyticsController.TriggerButtonClickEvent("SettingsAVMain").Forget();

    }

    /// <summary>
    /// Reads SafetyState and the flags from the model at call time. Each of the three setters
    /// raises PropertyChanged only when the chosen translation differs from the current one.
    /// </summary>
    private void RefreshProtectionStatus()
    {
        ProtectionStatusTranslation = GetProtectionStatusTranslation();
        ProtectionStatusDescriptionTranslation = GetProtectionStatusDescriptionTranslation();
        TurnOnProtectionsTranslation = GetTurnOnProtectionsTranslation();
    }

    /// <summary>
    /// A description appears only for Safe or one of the three turning-on states. Every other state
    /// yields null.
    /// </summary>
    private ITranslation? GetProtectionStatusDescriptionTranslation() => ProtectionStatus.SafetyState switch
    {
        ProtectionState.Safe => _protectionsOnTranslation,
        ProtectionState.TurningOnRealtimeProtection or ProtectionState.TurningOnWebProtection or ProtectionState.TurningOnScheduledScans => _turningOnProtectionsTranslation,
        _ => null
    };

    /// <summary>
    /// Gives the singular button text for SomeProtectionsOff and the plural for AllProtectionsOff
    /// and ProtectionOff. Safe, the turning-on states and any other state give null.
    /// </summary>
    private ITranslation? GetTurnOnProtectionsTranslation() => ProtectionStatus.SafetyState switch
    {
        ProtectionState.SomeProtectionsOff => _turnOnProtectionTranslation,
        ProtectionState.AllProtectionsOff or ProtectionState.ProtectionOff => _turnOnProtectionsTranslation,
        _ => null
    };

    /// <summary>
    /// Order matters here. The four SafetyState checks come first, so a turning-on state or Safe
    /// wins regardless of the individual flags. After them, the flags decide, going from all off,
    /// to two off, to one off.
    /// </summary>
    private ITranslation GetProtectionStatusTranslation()
    {
        if (ProtectionStatus.SafetyState == ProtectionState.TurningOnRealtimeProtection)
            return _turningOnRealtimeProtectionTranslation;

        if (ProtectionStatus.SafetyState == ProtectionState.TurningOnWebProtection)
            return _turningOnWebProtectionTranslation;

        if (ProtectionStatus.SafetyState == ProtectionState.TurningOnScheduledScans)
            return _turningOnScheduledScansTranslation;

        if (ProtectionStatus.SafetyState == ProtectionState.Safe)
            return _allProtectionsOnTranslation;

        // All three off gives the all-off title; for example, realtime false, web false and
        // scheduled scans false.
        if(ProtectionStatus is
               { IsRealtimeProtectionOn : false, IsWebProtectionOn : false, AreScheduledScansOn : false })
            return _allProtectionsOffTranslation;

        // These three checks cover exactly two protections off. The all-off case has already
        // returned, so each one matches only with the third protection on. For example, realtime
        // false, web true and scans false fails the first two checks and matches the third.
        if (ProtectionStatus is {IsRealtimeProtectionOn: false, IsWebProtectionOn: false})
            return _someProtectionsOffTranslation;

        if (ProtectionStatus is { IsWebProtectionOn: false, AreScheduledScansOn: false })
            return _someProtectionsOffTranslation;

        if (ProtectionStatus is { IsRealtimeProtectionOn: false, AreScheduledScansOn: false })
            return _someProtectionsOffTranslation;

        // Reached with at most one protection off, so these pick the title naming the single
        // protection that is off.
        if (ProtectionStatus.IsRealtimeProtectionOn is false)
            return _realtimeOffTranslation;

        if (ProtectionStatus.IsWebProtectionOn is false)
            return _webProtectionOffTranslation;

        // With every flag on but SafetyState not Safe, the all-on title is still returned.
        return ProtectionStatus.AreScheduledScansOn is false 
            ? _scheduledScansOffTranslation 
            : _allProtectionsOnTranslation;
    }
}
