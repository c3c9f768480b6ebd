/*
 * Wraps a read-only list of process activities. The list reference passed in is stored directly,
 * not copied.
 */
namespace TelleRen.Core.Contracts.WebcamProtection.Models;

public class WebcamActivityReport
{
    public WebcamActivityReport(IReadOnlyList<ProcessActivity> processActivities)
    {
        ProcessActivities = processActivities;
    }

    public IReadOnlyList<ProcessActivity> ProcessActivities { get; }
}
