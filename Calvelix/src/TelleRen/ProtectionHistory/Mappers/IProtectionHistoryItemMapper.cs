/*
 * Maps a protection history item from the service contracts to a display view model.
 */
using TelleRen.ProtectionHistory.ViewModels;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

namespace TelleRen.ProtectionHistory.Mappers;

public interface IProtectionHistoryItemMapper
{
    IProtectionHistoryItemViewModel MapToViewModel(ProtectionHistoryItem item);
}
