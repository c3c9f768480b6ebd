namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

/// <summary>
/// Base of the details stored as a history item's JSON payload.
/// </summary>
public abstract record ProtectionHistoryItemDetails;
