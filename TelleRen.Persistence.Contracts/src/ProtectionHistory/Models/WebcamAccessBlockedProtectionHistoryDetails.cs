namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public record WebcamAccessBlockedProtectionHistoryDetails : ProtectionHistoryItemDetails
{
    /// <summary>
    /// May be null; nothing here requires a name or a path.
    /// </summary>
    public string AppName { get; init; }

    public string AppPath { get; init; }

    public bool IsAppUnknown { get; init; }
}
