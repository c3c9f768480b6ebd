namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

/// <summary>
/// Carries no details beyond the base id and time.
/// </summary>
public record AntivirusRepairedHistoryItem : ProtectionHistoryItem;
