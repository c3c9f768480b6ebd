using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerErrorOccured
{
    public required string ErrorMessage { get; init; }
    public required WebContentBlockerSettings Settings { get; init; }
}
