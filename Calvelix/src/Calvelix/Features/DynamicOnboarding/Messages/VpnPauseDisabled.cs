/*
 * Record with no members, so only its type tells it apart from other records.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record VpnPauseDisabled;
