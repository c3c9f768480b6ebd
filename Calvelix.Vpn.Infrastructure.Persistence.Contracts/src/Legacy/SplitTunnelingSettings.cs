/*
 * Split tunneling settings with every member required at construction.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.Legacy;

public record SplitTunnelingSettings
{
	public required bool IsSplitTunnelingEnabled { get; init; }

	public required bool IsReverseAppSplitTunnelingEnabled { get; init; }

	public required bool IsIpSplitTunnelingEnabled { get; init; }

	public required List<string> SplitTunnelingWebsites { get; init; }

	/// <summary>
	/// Because the member is required, the caller's value always replaces this empty-list
	/// initializer.
	/// </summary>
	public required List<BypassedIp> BypassedIps { get; init; } = [];
}
