/*
 * Event listing the ids of scheduled scans whose expected run time passed without a scan. The
 * constructor copies the ids into an array, so a lazy query is enumerated once, when the event is
 * created.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public class ScheduledScansMissed : IEvent
{
    public ScheduledScansMissed(IEnumerable<int> scheduledScanIds)
    {
        ScheduledScanIds = scheduledScanIds.ToArray();
    }

    public int[] ScheduledScanIds { get; }
}
