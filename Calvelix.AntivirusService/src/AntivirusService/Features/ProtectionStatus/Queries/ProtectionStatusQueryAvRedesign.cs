/*
 * Declares the parameterless MediatR request for the redesigned protection status, answered with a
 * ProtectionStatusQueryResponse. It also declares a separate immutable result type that holds
 * protection state, realtime protection status and flag, a scan-needed flag and the last completed
 * scan end time.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.ProtectionStatus.Queries;

/// <summary>
/// Has no members, so every send of this request asks for the same current status.
/// </summary>
public class ProtectionStatusQueryAvRedesign : IRequest<ProtectionStatusQueryResponse>
{
}

public class ProtectionStatusQueryResult
{
    /// <summary>
    /// Stores each argument unchanged; lastCompletedScanEndTime may be null, and the get-only
    /// properties keep these values fixed after construction.
    /// </summary>
    public ProtectionStatusQueryResult(
        Contracts.ProtectionStatus.Models.ProtectionState protectionState,
        Contracts.RealtimeProtection.Models.RealtimeProtectionStatus realtimeProtectionStatus,
        bool isRealtimeProtectionOn,
        bool isScanNeeded,
        DateTime? lastCompletedScanEndTime)
    {
        ProtectionState = protectionState;
        IsRealtimeProtectionOn = isRealtimeProtectionOn;
        IsScanNeeded = isScanNeeded;
        LastCompletedScanEndTime = lastCompletedScanEndTime;
        RealtimeProtectionStatus = realtimeProtectionStatus;
    }
    public Contracts.ProtectionStatus.Models.ProtectionState ProtectionState { get; }
    public Contracts.RealtimeProtection.Models.RealtimeProtectionStatus RealtimeProtectionStatus { get; }
    public bool IsRealtimeProtectionOn { get; }
    public bool IsScanNeeded { get; }
    public DateTime? LastCompletedScanEndTime { get; }
}
