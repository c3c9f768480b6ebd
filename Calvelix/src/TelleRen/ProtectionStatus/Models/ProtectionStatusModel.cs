/*
 * Keeps the client-side copy of the antivirus protection state and tells listeners when it
 * changes. Two message handlers feed it. When the antivirus service becomes available, it pulls
 * the current status from the protection status client. On a ProtectionStatusChanged message, it
 * takes the values carried in the message. Both paths go through SetProtectionStatus, which
 * updates the bindable properties and then raises the plain ProtectionStatusChanged event that the
 * view models subscribe to so they can recompute their text.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.ProtectionStatus.Models;

public class ProtectionStatusModel : PropertyChangedBase, IProtectionStatusModel, 
    IHandle<AntivirusServiceAvailabilityChanged>, 
    IHandle<Calvelix.AntivirusService.Contracts.ProtectionStatus.Events.ProtectionStatusChanged>
{
    private readonly IProtectionStatusClient _protectionStatusClient;

    private ProtectionState _protectionState;
    private bool _isRealtimeProtectionOn;
    private bool _isWebProtectionOn;
    private bool _areScheduledScansOn;
    private bool _isScheduledFullScanOn;
    private bool _isScheduledQuickScan;

    public ProtectionStatusModel(
        IProtectionStatusClient protectionStatusClient
        )
    {
        _protectionStatusClient = protectionStatusClient;
    }

    /// <summary>
    /// Raised on every SetProtectionStatus call, even when no value changed. PropertyChanged
    /// differs, because Set raises it only for values that actually changed.
    /// </summary>
    public event EventHandler? ProtectionStatusChanged;

        public ProtectionState SafetyState { get => _protectionState; set => Set(ref _protectionState, value); }
    public bool IsRealtimeProtectionOn { get => _isRealtimeProtectionOn; private set => Set(ref _isRealtimeProtectionOn, value); }
    public bool IsWebProtectionOn { get => _isWebProtectionOn; private set => Set(ref _isWebProtectionOn, value); }
    public bool AreScheduledScansOn { get => _areScheduledScansOn; private set => Set(ref _areScheduledScansOn, value); }
    public bool IsScheduledFullScanOn { get => _isScheduledFullScanOn; private set => Set(ref _isScheduledFullScanOn, value); }
    public bool IsScheduledQuickScanOn { get => _isScheduledQuickScan; private set => Set(ref _isScheduledQuickScan, value); }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // When the service becomes unavailable nothing is cleared, and the last known values stay
        // in place.
        if (message.IsAvailable is false)
            return;

        var result = await _protectionStatusClient.GetProtectionStatus();
        // The fallback passed here reports every protection off with state ProtectionOff, so a
        // missing status shows as off instead of leaving earlier values.
        var status = result.GetValueOrDefault(new ProtectionStatusResponse
        {
            IsRealtimeProtectionOn = false,
            IsWebProtectionOn = false,
            IsScheduledFullScanOn = false,
            IsScheduledQuickScanOn = false,
            ProtectionState = ProtectionState.ProtectionOff
        });

        SetProtectionStatus(
            status.IsRealtimeProtectionOn,
            status.IsWebProtectionOn,
            status.IsScheduledQuickScanOn,
            status.IsScheduledFullScanOn,
            status.ProtectionState);
    }

    public Task HandleAsync(Calvelix.AntivirusService.Contracts.ProtectionStatus.Events.ProtectionStatusChanged message, CancellationToken cancellationToken)
    {
        SetProtectionStatus(
            message.IsRealtimeProtectionOn,
            message.IsWebProtectionOn,
            message.IsScheduledQuickScanOn,
            message.IsScheduledFullScanOn,
            message.ProtectionState);

        return Task.CompletedTask;
    }

    private void SetProtectionStatus(bool isRealtimeProtectionOn,
        bool isWebProtectionOn,
        bool isScheduledQuickScanOn,
        bool isScheduledFullScanOn,
        ProtectionState protectionState)
    {
        IsRealtimeProtectionOn = isRealtimeProtectionOn;
        IsWebProtectionOn = isWebProtectionOn;
        IsScheduledQuickScanOn = isScheduledQuickScanOn;
        IsScheduledFullScanOn = isScheduledFullScanOn;
        // This value is derived, since the incoming data has no separate scheduled-scans flag. It
        // is on when either scan kind is on: full false and quick true gives true, and both false
        // gives false.
        AreScheduledScansOn = isScheduledFullScanOn || isScheduledQuickScanOn;
        SafetyState = protectionState;

        // Fires only after all six properties are assigned, so handlers that read the model see
        // one consistent set of values.
        ProtectionStatusChanged?.Invoke(this, EventArgs.Empty);
    }
}
