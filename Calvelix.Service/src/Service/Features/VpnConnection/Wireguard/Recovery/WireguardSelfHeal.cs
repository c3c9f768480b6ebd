/*
 * Decides when a WireGuard connection needs recovery and runs a self-heal pass in the background.
 * RecoverConnectionIfNeeded checks that the machine is active, that the network or the adapter is
 * down and that a location is known. It then publishes an unexpected-disconnect event at most once
 * per connection. Unless a recovery is already running or the location is multi-hop, it starts
 * RecoverConnection through the task starter. Each pass chooses one action: rerun the caller's
 * recover function if the adapter is missing, otherwise switch to a newly resolved server and then
 * check the keys on the next pass, rebuilding the configuration before reconnecting. A
 * Disconnected state resets the per-connection flags.
 */
using FluentResults;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Messaging;
using Calvelix.Service.Features.VpnConnection.Events;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Wireguard.Anycast;
using Calvelix.Service.Features.VpnConnection.Wireguard.Authentication;
using Calvelix.Service.HostingEnvironment.Observers;
using Calvelix.Service.VPN.Wireguard.Configuration;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Tasks;
using System.Runtime.ExceptionServices;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

using ServiceContracts.VPN.Models;
using Calvelix.Service.Features.VpnConnection.Wireguard.Events;
using Calvelix.Utilities.Extensions;

public class WireguardSelfHeal : IWireguardSelfHeal, IHandle<VpnConnectionStateChanged>, IDisposable
{
	private readonly IResolverViaAnycast _dnsResolver;
	private readonly IWireguardAnycast _wireguardAnycast;
	private readonly IEventAggregator _eventAggregator;
	private readonly INetworkAdapterProvider _networkAdapterProvider;
	private readonly IWireguardKeys _wireguardKeys;
	private readonly ITaskStarter _taskStarter;
	private readonly IMachineStateObserver _machineState;
	private readonly IWireGuardConfiguration _configuration;
	private readonly IWireguardConfigurator _configurator;
	private readonly WireguardOptions _options;

	/// <summary>
	/// Set by a server-change pass so the next pass validates keys instead. Cleared when that key
	/// pass runs or when the state becomes Disconnected.
	/// </summary>
	private bool _shouldValidateKey;
	/// <summary>
	/// Keeps the unexpected-disconnect event to one publish until a Disconnected state clears it.
	/// </summary>
	private bool _wasUnexpectedDisconnectEventSent;
	private readonly static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
	/// <summary>
	/// Read by CanRecover before a task is started, and flipped atomically in RecoverConnection so
	/// at most one pass runs at a time.
	/// </summary>
	private readonly AtomicValue<bool> _isRecovering =new(false);
	/// <summary>
	/// Replaced by a linked source at the start of each pass, so CancelRecovery cancels whichever
	/// pass is current.
	/// </summary>
	private CancellationTokenSource _tokenSource = new();

	public WireguardSelfHeal(
		IWireguardKeys wireguardKeys,
		IWireguardAnycast wireguardAnycast,
		IWireGuardConfiguration configuration,
		IWireguardConfigurator configurator,
		IResolverViaAnycast dnsResolver,
		IEventAggregator eventAggregator,
		INetworkAdapterProvider networkAdapterProvider,
		ITaskStarter taskStarter,
		IMachineStateObserver machineState,
		WireguardOptions options)
	{
		_wireguardKeys = wireguardKeys;
		_wireguardAnycast = wireguardAnycast;
		_configuration = configuration;
		_configurator = configurator;
		_dnsResolver = dnsResolver;
		_eventAggregator = eventAggregator;
		_networkAdapterProvider = networkAdapterProvider;
		_taskStarter = taskStarter;
		_machineState = machineState;
		_options = options;

		// HandleAsync receives state changes only through this subscription. Dispose removes it.
		_eventAggregator.Subscribe(this);
	}

	private Location? LatestLocation => _configuration.WireguardConfig?.Location;

	public void Dispose()
	{
		_eventAggregator.Unsubscribe(this);
		var tokenSource = _tokenSource;
		// Cleared before cancelling, so a later CancelRecovery goes through the null-conditional
		// call and does nothing.
		_tokenSource = null!;

		tokenSource?.TryCancel();
		tokenSource?.Dispose();
	}

	public Task HandleAsync(VpnConnectionStateChanged message, CancellationToken cancellationToken)
	{
		// Only a full disconnect resets the flags. Other states keep them, so passes that repeat
		// during one outage keep alternating between server change and key check.
		if (message.NewState is VpnState.Disconnected)
		{
			_shouldValidateKey = false;
			_wasUnexpectedDisconnectEventSent = false;
		}

		return Task.CompletedTask;
	}

	public void CancelRecovery()
	{
		_tokenSource?.TryCancel();
	}

	/// <summary>
	/// Refreshes keys only when validation fails. Any exception, cancellation included, is logged
	/// and swallowed.
	/// </summary>
	public async Task TryRecoverKeys(CancellationToken token = default)
	{
		try
		{
			var valid = await _wireguardKeys.ValidateKeys(token);
			if (!valid)
			{
				await _wireguardKeys.RefreshKeys(token);
			}
		}
		catch (Exception exc)
		{
			_logger.Error(exc, "Error occured on wireguard keys recovery");
		}
	}

	public async Task RecoverConnectionIfNeeded(Func<Task> recoverFunc,
		Guid connectionId,
		NetworkAvailability networkAvailability,
		CancellationToken cancellationToken = default)
	{
		if (!NeedsRecovery(networkAvailability))
		{
			return;
		}
		// Cancellation is checked only after recovery is known to be needed, so a cancelled call
		// with nothing to recover returns quietly.
		cancellationToken.ThrowIfCancellationRequested();
		await SendUnexpectedDisconnectIfNeeded(connectionId);
		// The disconnect event has already gone out even when recovery cannot start, for example
		// for a multi-hop location.
		if (!CanRecover())
		{
			return;
		}

		// The call returns without waiting for the pass. Errors rethrown by RecoverConnection stay
		// inside the started task.
		_taskStarter.Start(() => RecoverConnection(recoverFunc, connectionId, cancellationToken));
	}
	
	private bool NeedsRecovery(NetworkAvailability a)
	{
		if (_machineState.IsActive)
		{
			// For example, with the machine active, the network Available but the adapter missing,
			// and a location set, this gives true. An inactive machine always gives false.
			return (a is NetworkAvailability.Unavailable || IsWireguardAdapterDown()) && LatestLocation is not null;
		}
		return false;
	}

	private bool CanRecover()
	{
		// The null-forgiving access relies on NeedsRecovery having just confirmed a location.
		return !_isRecovering.Value && LatestLocation!.Type is not LocationType.MultiHop;
	}

	private async Task SendUnexpectedDisconnectIfNeeded(Guid connectionId)
	{
		if (!_wasUnexpectedDisconnectEventSent)
		{
			_wasUnexpectedDisconnectEventSent = true;
			await _eventAggregator.PublishAsync(new VpnConnectionUnexpectedlyDisconnected()
			{
				ConnectionId = connectionId,
				Location = LatestLocation,
				Protocol = VpnProtocol.WireGuard
			});
		}
	}

	private async Task RecoverConnection(Func<Task> recoverFunc, Guid connectionId, CancellationToken cancellationToken)
	{
		// UpdateIfDifferent only succeeds for the caller that flips the flag from false to
		// true, so a second recovery started while one is running returns here without doing
		// anything, and without the finally below, which belongs to the running one.
		if (!_isRecovering.UpdateIfDifferent(true))
		{
			return;
		}

		try
		{
			var previousTokenSource = _tokenSource;
			// Linked, so either the caller's token or CancelRecovery stops this pass.
			var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
			var token = tokenSource.Token;
			_tokenSource = tokenSource;
			previousTokenSource?.Dispose();
			token.ThrowIfCancellationRequested();
			_logger.Info($"Starting to self-heal connection. ConnectionId: {connectionId}");
			// Branch order sets priority: a missing adapter wins over a pending key check, which
			// wins over a server change. If none apply, the pass ends with only the finished
			// event.
			if (IsWireguardAdapterDown())
			{
				await PublishSelfHealStarted(connectionId, "WgAdapterRecover");
				await recoverFunc();
			}
			else if (_shouldValidateKey)
			{
				_shouldValidateKey = false;
				await ReconnectWithNewKeys(recoverFunc, connectionId, token);
			}
			else if (_wireguardAnycast.IsAnycastValid)
			{
				// Set even for static locations. These skip the server change but still get a key
				// check on the next pass.
				_shouldValidateKey = true;
				if (!LatestLocation!.IsStatic)
				{
					await ReconnectToNewServer(recoverFunc, connectionId, token);
				}
			}
		}
		catch (Exception exc)
		{
			_logger.Error(exc, $"Error occured on wireguard self heal. ConnectionId: {connectionId}");
			throw;
		}
		finally
		{
			// The finished event is published on every exit of a recovery that set the flag,
			// including cancellation and errors, and the flag is cleared after it.
			await _eventAggregator.PublishAsync(new WireguardSelfHealFinished() { ConnectionId = connectionId });
			_isRecovering.UpdateIfDifferent(false);
		}
	}

	private async Task ReconnectWithNewKeys(Func<Task> recoverFunc, Guid connectionId, CancellationToken token)
	{
		var valid = await _wireguardKeys.ValidateKeys(token);
		if (!valid)
		{
			_logger.Info($"Refreshing keys due to self-heal. ConnectionId: {connectionId}");
			await _wireguardKeys.RefreshKeysForSelfHeal(token);
			await PublishSelfHealStarted(connectionId, "WgNewKeysReconfigure");
			// The configuration is rebuilt only when keys were refreshed. Otherwise the recover
			// function reuses the existing configuration.
			await UpdateWireguardConfiguration(LatestLocation!, token);
		}
		await recoverFunc();
	}

	private async Task ReconnectToNewServer(Func<Task> recoverFunc, Guid connectionId, CancellationToken token)
	{
		_logger.Info($"Changing server due to selfheal. ConnectionId: {connectionId}");
		await PublishSelfHealStarted(connectionId, "WgNewServerReconfigure");
		string? newIp = null;
		var location = LatestLocation!;
		// Retries until the resolver returns a non-empty address that differs from the current
		// one. A failed resolve counts as empty, so apart from such an address only cancellation
		// ends the loop.
		do
		{
			token.ThrowIfCancellationRequested();
			try
			{
				// A transit location's connection name is resolved in place of the location's own.
				var name = location.TransitLocation == null 
					? location.ConnectionName 
					: location.TransitLocation.ConnectionName;
				newIp = await _dnsResolver.Resolve(location.IpAddress, name, token);
			}
			catch (Exception e)
			{
				_logger.Error(e, "Failed to resolve new connection");
				newIp = null;
			}

			// The pause follows every resolve, including the one that succeeds, before the
			// configuration is rebuilt. Task.Delay throws if the token is cancelled.
			await Task.Delay(_options.PauseAfterResolveBeforeReconnectToNewServer, token);
		} while (string.IsNullOrEmpty(newIp) || newIp == location.IpAddress);

		// The new address is written into the location before it is handed to
		// UpdateWireguardConfiguration.
		location.IpAddress = newIp!;
		await UpdateWireguardConfiguration(location, token);
		await recoverFunc();
	}

	private async Task PublishSelfHealStarted(Guid connectionId, string actionName)
	{
		await _eventAggregator.PublishAsync(new WireguardSelfHealStarted()
		{
			ConnectionId = connectionId,
			SelfHealActionName = actionName
		});
	}

	private async Task UpdateWireguardConfiguration(Location location, CancellationToken token)
	{
		// DNS is carried over from the current configuration and is null when there is none.
		var config = await _configurator
			.Build(location, _configuration.WireguardConfig?.Dns, string.Empty,
				token);

		_configuration.SetConfiguration(config);
	}

	private bool IsWireguardAdapterDown()
	{
		// Any failed lookup result counts as the adapter being down.
		return _networkAdapterProvider.TryToFindCalvelixWireGuardAdapter(NetworkAdapterCheckMethod.Default).IsFailed;
	}
}
