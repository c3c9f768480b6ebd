/*
 * Settings for storing protection history: which item types are buffered, and the interval and
 * count for the add-item buffer; `required` means an object initializer must set all three.
 */
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Options;
public record ProtectionHistoryStorageOptions
{
    public const string ConfigurationSection = "protectionHistoryStorageOptions";

    public required HashSet<ProtectionHistoryItemType> BufferedItemTypes { get; init; }
    public required TimeSpan AddItemSubjectBufferInterval { get; init; }
    public required int AddItemSubjectBufferCount { get; init; }
}
