/*
 * Has no members, so it carries no failure detail and all instances compare equal.
 */
namespace Calvelix.Vpn.ServiceRestart.Events;

public record VpnServiceRestartFailed;
