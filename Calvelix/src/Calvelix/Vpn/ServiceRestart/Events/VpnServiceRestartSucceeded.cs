/*
 * Member-less record, so it carries no result data and every instance compares equal.
 */
namespace Calvelix.Vpn.ServiceRestart.Events;

public record VpnServiceRestartSucceeded;
