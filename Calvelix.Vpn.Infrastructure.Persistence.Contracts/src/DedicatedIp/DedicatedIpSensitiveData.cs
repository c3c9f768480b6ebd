/*
 * Record of dedicated IP data for one user, with an access token, an expiration time and an
 * anonymity flag. It can also carry an optional WireGuard key pair and OpenVPN config data.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;

public record DedicatedIpSensitiveData
{
	/// <summary>
	/// Id is not required, so it stays zero when the initializer omits it.
	/// </summary>
	public int Id { get; init; }

	public required string UserId { get; init; }

	public required string Token { get; init; }

	public required DateTime ExpirationDate { get; init; }

	public required bool IsAnonymous { get; init; }

	public WireGuardDedicatedIpKeysData? WireGuardKeyPair { get; init; }

	public OpenVpnConfigData? OpenVpnCredentials { get; init; }
}
