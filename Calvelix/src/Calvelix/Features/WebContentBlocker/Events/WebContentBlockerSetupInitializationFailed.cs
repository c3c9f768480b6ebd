namespace Calvelix.Features.WebContentBlocker.Events;

/// <summary>
/// Setting the web content blocker up failed.
/// </summary>
public record WebContentBlockerSetupInitializationFailed;
