/*
 * Internal event for a scheduled scan held back behind a running scan; the required init
 * properties force both values to be set at creation.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public class ScheduledScanDelayedUntilCurrentFinishes : IEvent
{
    public required int ScanId { get; init; }

    public required ScanType ScanType { get; init; }
}
