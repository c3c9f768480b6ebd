/*
 * Record with no members, so only its type carries meaning and all instances compare equal.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record EndVpnOnboarding;
