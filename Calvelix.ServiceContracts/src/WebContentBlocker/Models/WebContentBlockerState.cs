namespace Calvelix.ServiceContracts.WebContentBlocker.Models;

public record WebContentBlockerState
{
    public bool IsEnabled { get; init; }
    public bool HasError { get; init; }
}
