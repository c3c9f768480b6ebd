/*
 * Declares an empty class, so an instance carries nothing beyond its type.
 */
namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;

public class RealtimeProtectionStartFailed
{
}
