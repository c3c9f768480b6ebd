/*
 * Record with no members; only its type carries meaning and all instances compare equal.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record StartVpnOnboarding;
