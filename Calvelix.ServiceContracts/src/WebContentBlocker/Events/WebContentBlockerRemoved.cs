namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerRemoved;
