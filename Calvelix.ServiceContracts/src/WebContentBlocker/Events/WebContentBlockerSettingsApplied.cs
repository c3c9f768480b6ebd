using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerSettingsApplied
{
    public required WebContentBlockerSettings Settings { get; init; }
    public required WebContentBlockerSettings PreviousSettings { get; init; }
}
