/*
 * Keeps dedicated IP data in step with connectivity and user changes, and republishes the
 * service's status changes. Three aggregator messages trigger a sync through the dedicated IP
 * service, each with its own guard. Network recovery syncs only while the hub is connected and the
 * status shows no completed sync. A user data refresh syncs whenever the hub is connected. The VPN
 * service coming up syncs for the stored user. StatusChanged from the service is copied field by
 * field into a DedicatedIpStatusChanged message.
 */
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.DedicatedIp.Events;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;
using Calvelix.Utilities.Functional;


namespace Calvelix.Application.EventSubscriptions;

public class DedicatedIpEvents : EventBase, IHandle<VpnServiceAvailabilityChanged>, IHandle<UserDataRefreshed>, IHandle<NetworkAvailabilityChanged>
{
	private readonly IDedicatedIpService _dedicatedIpService;
	private readonly IEventAggregator _eventAggregator;
	private readonly ISettingsStorage _settingsStorage;
	private readonly IVpnHubConnector _vpnHubConnector;

	public DedicatedIpEvents(IComponentContext context, IDedicatedIpService dedicatedIpService, IEventAggregator eventAggregator, ISettingsStorage settingsStorage, IVpnHubConnector vpnHubConnector)
		: base(context)
	{
		_dedicatedIpService = dedicatedIpService;
		_eventAggregator = eventAggregator;
		_settingsStorage = settingsStorage;
		_vpnHubConnector = vpnHubConnector;
	}

	public async Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
	{
		// Both network availability and a live hub connection are required; if either is missing,
		// nothing is read or synced.
		if (message.IsAvailable && _vpnHubConnector.IsConnected())
		{
			Option<User> option = await _settingsStorage.GetUser();
			if (option.HasValue && IsSyncRequired(option.Value))
			{
				await _dedicatedIpService.SyncData(option.Value);
			}
		}
	}

	public async Task HandleAsync(UserDataRefreshed message, CancellationToken cancellationToken)
	{
		// Uses the user carried by the message and skips the status check, so every refresh while
		// connected triggers a sync.
		if (_vpnHubConnector.IsConnected())
		{
			await _dedicatedIpService.SyncData(message.User);
		}
	}

	public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
	{
		if (message.IsConnected)
		{
			Option<User> option = await _settingsStorage.GetUser();
			if (option.HasValue)
			{
				await _dedicatedIpService.SyncData(option.Value);
			}
		}
	}

	public override void SubscribeToEvents()
	{
		_dedicatedIpService.StatusChanged += async delegate(object _, DedicatedIpStatusChangedEventArgs args)
		{
			await _eventAggregator.PublishOnUIThreadAsync(new DedicatedIpStatusChanged
			{
				DedicatedIpId = args.DedicatedIpId,
				Status = args.Status,
				Token = args.Token,
				Exception = args.Exception
			});
		};
	}

	/// <summary>
	/// Example: a user with the feature and status NotSynced gives true. The same user with any
	/// status other than Unknown or NotSynced gives false, as does a user without the feature.
	/// </summary>
	private bool IsSyncRequired(User user)
	{
		if (user.HasDedicatedIpFeature)
		{
			DedicatedIpStatuses status = _dedicatedIpService.Status;
			if (status == DedicatedIpStatuses.Unknown || status == DedicatedIpStatuses.NotSynced)
			{
				return true;
			}
		}
		return false;
	}
}
