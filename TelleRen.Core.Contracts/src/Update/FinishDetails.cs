/*
 * Holds only a finish time, fixed at construction and read-only.
 */
namespace TelleRen.Core.Contracts.Update;

public class FinishDetails
{
    public FinishDetails(DateTime finishedAt)
    {
        FinishedAt = finishedAt;
    }

    public DateTime FinishedAt { get; }
}
