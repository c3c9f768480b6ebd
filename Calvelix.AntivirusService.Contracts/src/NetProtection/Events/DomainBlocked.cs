/*
 * Immutable event naming a blocked domain plus the id and executable path of the process linked to
 * it.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

public record DomainBlocked
{
    public required string Domain { get; init; } = default!;
    public required int ProcessId { get; init; } = default!;
    public required string ProcessPath { get; init; } = default!;
}
