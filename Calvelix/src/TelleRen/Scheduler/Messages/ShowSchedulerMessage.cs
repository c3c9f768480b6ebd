/*
 * Requests showing or hiding the scheduler, optionally for one scheduled scan; ScheduledScanId
 * stays null unless the second constructor sets it.
 */
namespace TelleRen.Scheduler.Messages
{
    public sealed class ShowSchedulerMessage
    {
        public ShowSchedulerMessage(bool shouldShow = true)
        {
            ShouldShow = shouldShow;
        }

        public ShowSchedulerMessage(int scheduledScanId, bool shouldShow = true)
        {
            ScheduledScanId = scheduledScanId;
            ShouldShow = shouldShow;
        }

        public int? ScheduledScanId { get; }

        public bool ShouldShow { get; }
    }
}
