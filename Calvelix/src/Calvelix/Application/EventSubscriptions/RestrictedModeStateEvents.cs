/*
 * Relays restricted-mode state changes to the event aggregator. SubscribeToEvents attaches three
 * handlers to the shared IRestrictedModeState. Each handler publishes on the thread that raised
 * the event and reads the VPN state at the moment it runs. Only the analytics message is published
 * whatever the connection state. The other messages reach subscribers only while the VPN is
 * Connected, so changes made while disconnected are dropped rather than queued.
 */
using Autofac;

using Caliburn.Micro;

using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.VPN;

namespace Calvelix.Application.EventSubscriptions;

public class RestrictedModeStateEvents : EventBase
{
	private readonly IRestrictedModeState _restrictedModeState;
	private readonly IVpnConnectionManager _vpnConnectionManager;
	private readonly IEventAggregator _eventAggregator;

	public RestrictedModeStateEvents(IRestrictedModeState restrictedModeUpdateManager, IVpnConnectionManager vpnConnectionManager , IComponentContext context, IEventAggregator eventAggregator) : base(context)
	{
		_restrictedModeState = restrictedModeUpdateManager;
		_vpnConnectionManager = vpnConnectionManager;
		_eventAggregator = eventAggregator;
	}

	public override void SubscribeToEvents()
	{
		// The analytics message is awaited first, so the connection check below sees the VPN state
		// as it is after that publish completes.
		_restrictedModeState.RestrictedModeStateChanged += async (_, state) =>
		{
			await _eventAggregator.PublishOnCurrentThreadAsync(new RestrictedModeStateChangedAnalytics
			{
				State = state
			});
			
			if (_vpnConnectionManager.VpnState == VpnState.Connected) {
				await _eventAggregator.PublishOnCurrentThreadAsync(new RestrictedModeStateChanged(state));
			}
		};

		_restrictedModeState.IsRestrictedOrAreAllPortsBlockedChanged += async (_, shouldProtectAgainstRestrictedNetworks) =>
		{
			if (_vpnConnectionManager.VpnState == VpnState.Connected) {
				await _eventAggregator.PublishOnCurrentThreadAsync(new IsRestrictedOrAreAllPortsBlockedChanged(shouldProtectAgainstRestrictedNetworks));
			}
		};

		_restrictedModeState.ShouldDecryptLocationEntriesChanged += async (_, shouldDecryptLocationEntries) =>
		{
			if (_vpnConnectionManager.VpnState == VpnState.Connected) {
				await _eventAggregator.PublishOnCurrentThreadAsync(new ShouldDecryptLocationEntriesChanged
				{
					ShouldDecryptLocationEntries = shouldDecryptLocationEntries
				});
			}
		};
	}
}
