/*
 * Internal event with no payload, marking that scheduled scans were migrated.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Events;

public class ScheduledScansMigrated : IEvent;
