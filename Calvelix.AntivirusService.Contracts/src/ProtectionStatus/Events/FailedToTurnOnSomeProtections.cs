/*
 * Carries no data; its type is the signal, and all instances compare equal.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Events;

public record FailedToTurnOnSomeProtections;
