/*
 * Immutable event carrying a location services status, which initializers must set.
 */
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.Features.VPN.AutoConnect.Events;

public record LocationServicesStatusChanged
{
	public required LocationServicesSettingsStatus Status { get; init; }
}
