/*
 * Carries no data and marks that Alternative ID has been opened.
 */
namespace Calvelix.AlternativeID.Events;

public record AlternativeIdOpened;
