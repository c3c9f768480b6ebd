namespace Calvelix.Features.WebContentBlocker.Events;

/// <summary>
/// The chosen blocked categories were saved.
/// </summary>
public record WebContentBlockerCategoriesSaved;
