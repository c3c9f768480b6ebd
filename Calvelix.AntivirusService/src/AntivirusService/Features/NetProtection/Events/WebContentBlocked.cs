using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record WebContentBlocked : IEvent
{
    public required string Url { get; init; }
    /// <summary>
    /// An array, so one blocked URL can fall into several categories.
    /// </summary>
    public required WebContentCategory[] Categories { get; init; }
    public required int ProcessId { get; init; }
    public required string ProcessPath { get; init; }
}
