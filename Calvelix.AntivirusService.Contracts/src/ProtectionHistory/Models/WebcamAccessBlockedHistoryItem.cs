/*
 * History entry for blocked webcam access, naming the application and its path and flagging
 * whether that application is unknown.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public record WebcamAccessBlockedHistoryItem : ProtectionHistoryItem
{
    public required string AppName { get; init; } = default!;
    public required string AppPath { get; init; } = default!;
    public required bool IsAppUnknown { get; init; } = default!;
}
