/*
 * Immutable history detail naming a detected app and its path, both required at initialization.
 */
namespace TelleRen.ProtectionHistory.Models;

public record AppDetectionModel : ProtectionHistoryItemDetailsModel
{
    public required string AppName { get; init; }
    public required string AppPath { get; init; }
}
