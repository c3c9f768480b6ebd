/*
 * Has no members, so record equality makes any two instances compare equal.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

public record NetProtectionPauseCancelled
{
}
