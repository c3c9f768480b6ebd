/*
 * Member-less marker event, so subscribers can only react to its type.
 */
namespace Calvelix.AntivirusService.Contracts.Threats.Events;

public record LeftoverThreatsRemoved
{
}
