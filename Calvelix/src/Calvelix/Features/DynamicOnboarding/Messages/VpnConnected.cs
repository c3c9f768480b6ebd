/*
 * Empty record whose instances hold no data and compare equal to one another.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record VpnConnected;
