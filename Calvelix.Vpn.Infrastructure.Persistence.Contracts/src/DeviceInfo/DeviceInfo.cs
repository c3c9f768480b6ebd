/*
 * Record wrapping one required device identifier string; record equality compares instances by
 * that value.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.DeviceInfo;

public record DeviceInfo
{
	public required string DeviceId { get; init; }
}
