namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerStateChanged
{
    public required bool IsEnabled { get; init; }
    public required bool HasError { get; init; }
}
