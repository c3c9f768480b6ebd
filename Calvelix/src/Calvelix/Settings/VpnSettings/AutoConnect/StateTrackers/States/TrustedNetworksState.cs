using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.StateTracking;

namespace Calvelix.Settings.VpnSettings.AutoConnect.StateTrackers.States;

public record TrustedNetworksState : IState
{
	public TrustedNetworksState()
	{
	}

	/// <summary>
	/// Copies Status so that this copy constructor, which with-expressions use, satisfies the
	/// required member without an initializer.
	/// </summary>
	[SetsRequiredMembers]
	protected TrustedNetworksState(TrustedNetworksState original)
	{
		Status = original.Status;
	}

	/// <summary>
	/// Access to the contextual information describing the availability of Trusted Networks (e.g. whether Wi-Fi is disabled, etc.)
	/// </summary>
	public required TrustedNetworksAvailabilityStatus Status { get; init; }
}
