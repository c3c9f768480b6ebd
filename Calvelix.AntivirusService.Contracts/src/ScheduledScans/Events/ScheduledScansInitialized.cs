/*
 * Record with no members, so any two instances compare equal.
 */
namespace Calvelix.AntivirusService.Contracts.ScheduledScans.Events;

public record ScheduledScansInitialized;
