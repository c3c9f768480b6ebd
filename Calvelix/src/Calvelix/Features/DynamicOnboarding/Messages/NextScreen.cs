/*
 * Record with no members; only its type tells it apart from other records.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record NextScreen;
