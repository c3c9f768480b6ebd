/*
 * Record with no members, so only its type carries meaning and instances compare equal.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record SkipProductOnboarding;
