/*
 * A class with no members: its type alone is the message, with no data.
 */
namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public class ScheduledScansMigrated;
