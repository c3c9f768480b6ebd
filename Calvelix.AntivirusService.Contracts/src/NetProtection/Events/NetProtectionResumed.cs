/*
 * Fieldless record, so receivers can act only on its type.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

public record NetProtectionResumed
{
}
