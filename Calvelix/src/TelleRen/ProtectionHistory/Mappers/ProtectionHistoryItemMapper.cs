using System.ComponentModel;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Application;
using TelleRen.ProtectionHistory.ViewModels;

namespace TelleRen.ProtectionHistory.Mappers;

/// <summary>
/// Creates the list entry view model registered for each kind of history record, handing it the
/// record.
/// </summary>
public class ProtectionHistoryItemMapper : IProtectionHistoryItemMapper
{
    private readonly IViewModelProvider _viewModelProvider;

    public ProtectionHistoryItemMapper(IViewModelProvider viewModelProvider)
    {
        _viewModelProvider = viewModelProvider;
    }

    public IProtectionHistoryItemViewModel MapToViewModel(ProtectionHistoryItem item)
    {
        return item switch
        {
            AntivirusInstalledHistoryItem a => _viewModelProvider.GetForView<AntivirusInstalledHistoryItemViewModel>(a),
            AntivirusRepairedHistoryItem a => _viewModelProvider.GetForView<AntivirusRepairedHistoryItemViewModel>(a),
            RealtimeProtectionStatusChangedHistoryItem a => _viewModelProvider.GetForView<RealtimeProtectionStatusChangedHistoryItemViewModel>(a),
            NetProtectionStatusChangedHistoryItem a => _viewModelProvider.GetForView<NetProtectionStatusChangedHistoryItemViewModel>(a),
            MaliciousAddressBlockedHistoryItem a => _viewModelProvider.GetForView<MaliciousAddressBlockedHistoryItemViewModel>(a),
            MaliciousDownloadBlockedHistoryItem a => _viewModelProvider.GetForView<MaliciousDownloadBlockedHistoryItemViewModel>(a),
            ScanCompletedHistoryItem a => _viewModelProvider.GetForView<ScanCompletedHistoryItemViewModel>(a),
            ScheduledScanStatusChangedHistoryItem a => _viewModelProvider.GetForView<ScheduledScanStatusChangedHistoryItemViewModel>(a),
            ThreatFoundHistoryItem a => _viewModelProvider.GetForView<ThreatFoundHistoryItemViewModel>(a),
            UpdateCompletedHistoryItem a => _viewModelProvider.GetForView<UpdateCompletedHistoryItemViewModel>(a),
            WebcamAccessBlockedHistoryItem a => _viewModelProvider.GetForView<WebcamAccessBlockedHistoryItemViewModel>(a),
            WebcamProtectionStatusChangedHistoryItem a => _viewModelProvider.GetForView<WebcamProtectionStatusChangedHistoryItemViewModel>(a),
            _ => throw new InvalidEnumArgumentException($"No history entry view model for {item.GetType().Name}")
        };
    }
}
