/*
 * A process's webcam state: its id, a streaming flag and a ReportTime kept as a long, all fixed at
 * construction.
 */
namespace TelleRen.Core.Contracts.WebcamProtection.Models;

public class ProcessActivity
{
    public ProcessActivity(uint processId, bool isStreaming, long reportTime)
    {
        ProcessId = processId;
        IsStreaming = isStreaming;
        ReportTime = reportTime;
    }

    public uint ProcessId { get; }
    public bool IsStreaming { get; }
    public long ReportTime { get; }
}
