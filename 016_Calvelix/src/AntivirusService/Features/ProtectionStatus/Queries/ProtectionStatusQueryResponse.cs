using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Queries;

public record ProtectionStatusQueryResponse
{
    public required bool IsRealtimeProtectionOn { get; init; }
    public required bool IsWebProtectionOn { get; init; }
    public required bool IsScheduledQuickScanOn { get; init; }
    public required bool IsScheduledFullScanOn { get; init; }
    public required ProtectionState ProtectionState { get; init; }
}
