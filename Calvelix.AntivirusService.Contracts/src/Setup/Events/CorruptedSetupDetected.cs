/*
 * Marker event record with no members; only its type carries meaning.
 */
namespace Calvelix.AntivirusService.Contracts.Setup.Events;

public record CorruptedSetupDetected
{
}
