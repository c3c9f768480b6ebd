/*
 * Declared with a semicolon body, so it has no members at all.
 */
namespace Calvelix.AntivirusService.Contracts.Threats.Events;

public class ThreatsReviewed;
