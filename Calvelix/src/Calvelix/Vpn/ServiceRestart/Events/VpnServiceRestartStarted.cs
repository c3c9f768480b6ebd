/*
 * Has no members, so any two instances of this record compare equal under value equality.
 */
namespace Calvelix.Vpn.ServiceRestart.Events;

public record VpnServiceRestartStarted;
