/*
 * An empty record: its arrival, not any payload, is the whole message.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

public record NetProtectionInitializationCompleted
{
}
