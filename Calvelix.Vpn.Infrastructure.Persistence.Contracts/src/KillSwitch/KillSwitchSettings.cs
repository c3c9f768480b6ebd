/*
 * Holds two required kill-switch flags, stored separately with no link enforced between them.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.KillSwitch;

public record KillSwitchSettings
{
	public required bool IsKillSwitchEnabled { get; init; }

	public required bool IsStrictKillSwitchEnabled { get; init; }
}
