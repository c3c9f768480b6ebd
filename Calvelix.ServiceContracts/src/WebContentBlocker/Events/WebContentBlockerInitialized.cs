namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerInitialized;
