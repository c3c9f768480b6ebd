/*
 * Flat record combining protocol, pause, split tunneling, kill switch and IP rotator settings. No
 * member is required, so any member the initializer omits keeps its default.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public record ServiceSettings
{
	/// <summary>
	/// Protocol is stored as a plain int and is zero when not set.
	/// </summary>
	public int LastUsedVpnProtocol { get; init; }

	/// <summary>
	/// Stays null when no pause end is set.
	/// </summary>
	public DateTime? PauseVpnEnd { get; init; }

	public bool IsSplitTunnelingEnabled { get; init; }

	public bool IsReverseAppSplitTunnelingEnabled { get; init; }

	public bool IsIpSplitTunnelingEnabled { get; init; }

	/// <summary>
	/// Collections start empty rather than null when not supplied.
	/// </summary>
	public List<string> SplitTunnelingWebsites { get; init; } = [];

	public bool IsKillSwitchEnabled { get; init; }

	public bool IsStrictKillSwitchEnabled { get; init; }

	public bool IsIpRotatorEnabled { get; init; }

	public KillSwitchOptions KillSwitchOption { get; init; }

	public List<BypassedIp> BypassedIps { get; init; } = [];
}
