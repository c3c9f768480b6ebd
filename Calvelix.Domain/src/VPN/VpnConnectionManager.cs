/*
 * Coordinates the VPN connection lifecycle. It turns connect, manual-connect, disconnect and pause
 * requests into calls on the composite connection controller and the pause client, and reports the
 * resulting state as messages on the Caliburn.Micro event aggregator. State changes and errors
 * from the controller arrive through handlers attached in the constructor. They flow through
 * GotVpnStatusFromServer or RaiseErrorOccured, which may start an automatic reconnect, update
 * VpnState or publish an error. Shared flags record how the current state was reached and decide
 * whether a drop triggers a reconnect and whether the internet-access-restored alert is shown.
 * Service availability messages drive recovery from stored auto-recovery details or a reconnect to
 * the most recent location.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.PauseVpn;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Computer;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.VPN.Session;
using Calvelix.Domain.VPN.Setup.Options;
using Calvelix.Infrastructure.Networking.DnsService;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Timing;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ConnectionChangeIntent = Calvelix.Domain.Analytics.EventsParameters.VpnEvents.ConnectionChangeIntent;
namespace Calvelix.Domain.VPN;

public class VpnConnectionManager : IVpnConnectionManager, IActiveVpnConnectionProvider, IDisposable, IHandle<UserLoggedIn>, IHandle<UserLoggedOut>, IHandle<VpnServiceAvailabilityChanged>, IHandle<ExitLocationChangedMessage>, IHandle<Calvelix.ServiceContracts.PauseVpn.PauseStateChanged>
{
	private readonly IAnalyticsController _analyticsController;

	private readonly ICompositeVpnConnection _compositeVpnConnectionController;

	private readonly IComputerState _computerState;

	private readonly IConnectionIntentAnalytics _connectionIntentAnalytics;

	private readonly IDnsService _dnsService;

	private readonly ILocationsManager _locationsManager;

	private readonly IPauseVpnClient _pauseVpnClient;

	private readonly ISensitiveDataStorage _sensitiveDataStorage;

	private readonly ISettingsStorage _settingsStorage;

	private readonly IConnectionAutoRecoveryStorage _connectionAutoRecoveryStorage;

	private readonly IUserManager _userManager;

	private readonly IOptimalLocationResolver _optimalResolver;

	private readonly IWindowsServiceProvider _serviceProvider;

	private readonly IExperimentService _experimentService;

	private readonly VpnServiceStartUpMonitorOptions _serviceStartUpMonitorOptions;

	private readonly IEventAggregator _eventAggregator;

	private readonly ITimeProvider _timeProvider;

	/// <summary>
	/// Set to a new session with a fresh Guid by InitializeNewConnection and cleared by
	/// UpdateToDisconnected; GetActiveConnection exposes it as IVpnSession.
	/// </summary>
	private Option<VpnSession> _activeVpnSession;

	/// <summary>
	/// Set from isUserInput by Disconnect and reset on every Disconnected transition in
	/// ChangeVpnState; while true it stops a reconnect-after-drop reason from requesting the
	/// restored-access alert.
	/// </summary>
	private bool _isDisconnectedByUser;

	/// <summary>
	/// Set by EnablePauseAsync and cleared by Disconnect or the next Disconnected transition; while
	/// true, CanReconnect returns false, so a drop in that window does not trigger a reconnect.
	/// </summary>
	private bool _isEnablingPauseVpn;

	/// <summary>
	/// True once an attempt has been handed to the controller; CanReconnect and
	/// SendVpnConnectionDropEvent require it, and disconnects, errors and failed attempts clear it.
	/// </summary>
	private bool _isInteractivelyConnected;

	private bool _isManualConnection;

	/// <summary>
	/// True between a service-stopped and a service-running message; every Disconnected transition
	/// in between requests the restored-access alert.
	/// </summary>
	private bool _hasServiceDropped;

	/// <summary>
	/// Set when the server reports Disconnecting or Disconnected while the background service is
	/// not running; OnServiceRunning reads and clears it to decide whether to reconnect.
	/// </summary>
	private bool _isDisconnectedBecauseServiceDropped;

	private ManualLocation _lastManualLocation;

	/// <summary>
	/// Belongs to the Connect call currently running. A newer Connect, ConnectManually or
	/// Disconnect cancels it. The owning call's finally block disposes it and nulls the field only
	/// if the field still points to that call's source.
	/// </summary>
	private CancellationTokenSource _reentrancyCancellationTokenSource;

	/// <summary>
	/// Changes only when the state actually changes, so repeated updates with the same state keep
	/// the earlier value; sent with every VpnStateChanged message.
	/// </summary>
	private VpnState _previousVpnState = Calvelix.Domain.VPN.VpnState.Disconnected;

	/// <summary>
	/// Last reason given to Connect, ConnectManually or Disconnect; ChangeVpnState reads it when
	/// moving to Disconnected and copies it into each VpnStateChanged message.
	/// </summary>
	private ConnectionReason _connectionReason;

	/// <summary>
	/// Completed with true and cleared by SetWaitingForDisconnectTaskAndNullIt when the server
	/// reports Disconnected.
	/// </summary>
	private TaskCompletionSource<bool> _waitForServiceDisconnectedStatusTaskSource;

	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Changed only through ChangeVpnState, which never stores Disconnecting because it folds that
	/// state into Disconnected.
	/// </summary>
	public VpnState VpnState { get; private set; } = Calvelix.Domain.VPN.VpnState.Disconnected;

	/// <summary>
	/// Taken from PauseStateChanged messages; ChangePauseVpnState publishes that message type
	/// instead of writing this property.
	/// </summary>
	public PauseStates PauseVpnState { get; private set; }

	/// <summary>
	/// Starts as an OptimalLocation; SetMostRecentLocation replaces it and publishes a change
	/// message only when the new value differs.
	/// </summary>
	public Location MostRecentLocation { get; private set; }

	/// <summary>
	/// Target for ConnectToRecentLocation and for automatic manual reconnects while
	/// IsManualConnection is true.
	/// </summary>
	public ManualLocation MostRecentManualLocation
	{
		get
		{
			return _lastManualLocation;
		}
		private set
		{
			if (!value.Equals(_lastManualLocation))
			{
				_lastManualLocation = value;
			}
		}
	}

	/// <summary>
	/// Selects the manual or regular path for recent-location connects and reconnects; Connect sets
	/// it false and ConnectManually sets it true.
	/// </summary>
	public bool IsManualConnection
	{
		get
		{
			return _isManualConnection;
		}
		private set
		{
			if (value != _isManualConnection)
			{
				_isManualConnection = value;
			}
		}
	}

	/// <summary>
	/// Attaches the controller event handlers during construction, so state changes are handled
	/// from the start; Dispose detaches them.
	/// </summary>
	public VpnConnectionManager(ICompositeVpnConnection compositeVpnConnectionController, ILocationsManager locationsManager, ISettingsStorage settingsStorage, IConnectionAutoRecoveryStorage connectionAutoRecoveryStorage, IUserManager userManager, IAnalyticsController analyticsController, IComputerState computerState, IConnectionIntentAnalytics connectionIntentAnalytics, IPauseVpnClient pauseVpnClient, IOptimalLocationResolver optimalResolver, ISensitiveDataStorage sensitiveDataStorage, IDnsService dnsService, IWindowsServiceProvider serviceProvider, IExperimentService experimentService, VpnServiceStartUpMonitorOptions serviceStartUpMonitorOptions, IEventAggregator eventAggregator, ITimeProvider timeProvider)
	{
		_compositeVpnConnectionController = compositeVpnConnectionController;
		_locationsManager = locationsManager;
		_settingsStorage = settingsStorage;
		_connectionAutoRecoveryStorage = connectionAutoRecoveryStorage;
		_userManager = userManager;
		_analyticsController = analyticsController;
		_computerState = computerState;
		_connectionIntentAnalytics = connectionIntentAnalytics;
		_pauseVpnClient = pauseVpnClient;
		_optimalResolver = optimalResolver;
		_dnsService = dnsService;
		_sensitiveDataStorage = sensitiveDataStorage;
		_serviceProvider = serviceProvider;
		_experimentService = experimentService;
		_serviceStartUpMonitorOptions = serviceStartUpMonitorOptions;
		_eventAggregator = eventAggregator;
		_timeProvider = timeProvider;
		MostRecentLocation = new OptimalLocation();
		Subscribe();
	}

	/// <summary>
	/// None when no connection is being set up or active, because UpdateToDisconnected clears the
	/// session.
	/// </summary>
	public Option<IVpnSession> GetActiveConnection()
	{
		return _activeVpnSession.Map((VpnSession v) => (IVpnSession)v);
	}

	/// <summary>
	/// The reentrancy source is null when no Connect is running, hence the null-conditional
	/// dispose.
	/// </summary>
	public void Dispose()
	{
		Unsubscribe();
		_reentrancyCancellationTokenSource?.Dispose();
	}

	public Task HandleAsync(ExitLocationChangedMessage message, CancellationToken cancellationToken)
	{
		SetMostRecentLocation(message.Location);
		return Task.CompletedTask;
	}

	/// <summary>
	/// Stores the new pause state, then republishes it on the UI thread as a PauseVpnState message.
	/// </summary>
	public async Task HandleAsync(Calvelix.ServiceContracts.PauseVpn.PauseStateChanged message, CancellationToken cancellationToken)
	{
		PauseVpnState = message.State;
		await _eventAggregator.PublishOnUIThreadAsync(new Calvelix.ServiceContracts.PauseVpn.PauseVpnState(message.State), cancellationToken);
	}

	/// <summary>
	/// Feeds the controller's current state through the same path as controller events, but with
	/// this instance as sender, so CanChangeState accepts a Disconnected-to-Connecting move. The
	/// enabled experiment skips this, and a DomainException from the controller is only logged.
	/// </summary>
	public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
	{
		try
		{
			if (await _experimentService.IsExperimentEnabled(ExperimentNames.FeatureVpnConnectionLoggedInIgnore))
			{
				return;
			}
			await GotVpnStatusFromServer(this, await _compositeVpnConnectionController.GetCurrentConnectionState());
		}
		catch (DomainException ex)
		{
			_logger.Error(ex, "Failed to retrieve state from server.");
		}
	}

	/// <summary>
	/// A logout while connected, connecting or in any state other than Disconnected tears the
	/// tunnel down.
	/// </summary>
	public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
	{
		if (VpnState != Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			await Disconnect(ConnectionChangeIntent.Logout);
		}
	}

	public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
	{
		if (message.IsConnected)
		{
			await OnServiceRunning();
		}
		else
		{
			await OnServiceNotRunning();
		}
	}

	public VpnProtocol GetCurrentVpnProtocol()
	{
		return _compositeVpnConnectionController.GetCurrentVpnProtocol();
	}

	/// <summary>
	/// Repeats whichever kind of connection was last requested, manual or regular.
	/// </summary>
	public async Task ConnectToRecentLocation(ConnectionChangeIntent connectionChangeIntent, ConnectionReason connectionReason)
	{
		if (IsManualConnection)
		{
			await ConnectManually(MostRecentManualLocation, connectionChangeIntent, connectionReason);
		}
		else
		{
			await Connect(MostRecentLocation, connectionChangeIntent, connectionReason);
		}
	}

	/// <summary>
	/// Runs a full connect. It starts a session in Connecting, disconnects any existing tunnel,
	/// resolves the optimal location, then connects to the resolved location. If another call
	/// starts meanwhile, it cancels this call's token, and this call ends in the
	/// OperationCanceledException branch, which only logs.
	/// </summary>
	public async Task Connect(Location location, ConnectionChangeIntent connectionChangeIntent, ConnectionReason connectionReason = ConnectionReason.Regular)
	{
		IsManualConnection = false;
		_connectionReason = connectionReason;
		_connectionIntentAnalytics.TriggerVpnConnectIntentEvent(connectionChangeIntent);
		// The earlier attempt is cancelled before its source is replaced; its own finally block
		// disposes that source.
		_reentrancyCancellationTokenSource?.Cancel();
		_reentrancyCancellationTokenSource = new CancellationTokenSource();
		CancellationTokenSource localSource = _reentrancyCancellationTokenSource;
		try
		{
			await InitializeNewConnection(location, connectionChangeIntent);
			// Only a reconnect after a drop passes true to the controller's Disconnect.
			bool flag = connectionReason == ConnectionReason.ReconnectAfterDrop;
			_logger.Info("Disconnecting from vpn before connecting");
			await _compositeVpnConnectionController.Disconnect(flag);
			_isInteractivelyConnected = false;
			// Besides resolving, this can move the state to Connecting with the resolved location
			// and update MostRecentLocation.
			Option<Location> option = await TryResolveOptimal(location, connectionReason, localSource.Token);
			// An unresolvable location ends in Disconnected with no location, and a
			// NoOptimalLocation DomainException is published as a connect failure.
			if (!option.HasValue)
			{
				_isInteractivelyConnected = false;
				UpdateToDisconnected(Option<Location>.None);
				await _eventAggregator.PublishOnCurrentThreadAsync(new ConnectExceptionOccurred
				{
					Exception = new DomainException(DomainExceptionTypes.NoOptimalLocation)
				});
				_analyticsController.TriggerNonInteractiveEvent("VpnConnectingException", "Optimal location got null").Forget();
				return;
			}
			location = option.Value;
			if (location.IsFavorite)
			{
				_analyticsController.TriggerNonInteractiveEvent("FavoriteLocationConnect", location.ConnectionName).Forget();
			}
			_isInteractivelyConnected = true;
			// The private overload swaps a general location for the fastest one, saves it as the
			// last location and passes user credentials to the controller.
			await Connect(location, localSource.Token);
		}
		catch (DomainException ex)
		{
			// A DomainException leaves the manager Disconnected at the requested location and is
			// published instead of rethrown; other exceptions except cancellation are logged and
			// rethrown.
			_isInteractivelyConnected = false;
			UpdateToDisconnected(location);
			await _eventAggregator.PublishOnCurrentThreadAsync(new ConnectExceptionOccurred
			{
				Exception = ex
			});
			_analyticsController.TriggerNonInteractiveEvent("VpnConnectingException", ex.ToString()).Forget();
		}
		catch (OperationCanceledException exception2)
		{
			_logger.Info(exception2, "Vpn connection was canceled");
		}
		catch (Exception exception3)
		{
			_logger.Error(exception3);
			throw;
		}
		finally
		{
			// The field is nulled only if it still holds this call's source, so a newer call's
			// source stays in place.
			localSource.Dispose();
			if (_reentrancyCancellationTokenSource == localSource)
			{
				_reentrancyCancellationTokenSource = null;
			}
		}
	}

	/// <summary>
	/// Cancels any running Connect but creates no token source of its own. It skips the
	/// pre-disconnect and optimal resolution, and marks the connection interactive before the
	/// controller call. The intent analytics always use ManualConnection, while the session message
	/// carries the given intent.
	/// </summary>
	public async Task ConnectManually(ManualLocation location, ConnectionChangeIntent connectionChangeIntent, ConnectionReason connectionReason = ConnectionReason.Regular)
	{
		IsManualConnection = true;
		_reentrancyCancellationTokenSource?.Cancel();
		_connectionReason = connectionReason;
		try
		{
			_isInteractivelyConnected = true;
			_connectionIntentAnalytics.TriggerVpnConnectIntentEvent(ConnectionChangeIntent.ManualConnection);
			MostRecentManualLocation = location;
			await InitializeNewConnection(Option<Location>.None, connectionChangeIntent);
			await _compositeVpnConnectionController.ConnectManually(location);
		}
		catch (DomainException ex)
		{
			_isInteractivelyConnected = false;
			UpdateToDisconnected(Option<Location>.None);
			await _eventAggregator.PublishOnCurrentThreadAsync(new ConnectExceptionOccurred
			{
				Exception = ex
			});
			_analyticsController.TriggerNonInteractiveEvent("VpnConnectException", ex.ToString()).Forget();
		}
		catch (OperationCanceledException exception)
		{
			_logger.Info(exception, "Vpn connection was canceled");
		}
	}

	/// <summary>
	/// The flag is set before calling the pause client and stays set even if the call fails.
	/// Durations go to analytics as whole minutes, truncated, so 90 seconds is sent as 1. Failures
	/// are only logged.
	/// </summary>
	public async Task EnablePauseAsync(TimeSpan duration, ConnectionChangeIntent eventLabel)
	{
		try
		{
			_isEnablingPauseVpn = true;
			await _pauseVpnClient.EnablePauseAsync(duration);
			_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnPaused, eventLabel, (int)duration.TotalMinutes, isWithAddressInformation: false, isWithUserInfo: true).Forget();
			_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnPausedLocation, eventLabel, (int)duration.TotalMinutes, isWithAddressInformation: true, isWithUserInfo: false).Forget();
			_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnectIntent, ConnectionChangeIntent.Pause, null, isWithAddressInformation: false, isWithUserInfo: true).Forget();
			_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnectIntentLocation, ConnectionChangeIntent.Pause, null, isWithAddressInformation: true, isWithUserInfo: false).Forget();
		}
		catch (Exception exception)
		{
			_logger.Error(exception, "Error on enabling VPN pause");
		}
	}

	/// <summary>
	/// Shows Connecting before the resume request; if the request throws, the state from before the
	/// call is restored, for example Disconnected again.
	/// </summary>
	public async Task DisablePauseAsync()
	{
		VpnState stateBeforeResume = VpnState;
		try
		{
			ChangeVpnState(Calvelix.Domain.VPN.VpnState.Connecting, MostRecentLocation);
			await _pauseVpnClient.DisablePauseAsync();
		}
		catch (Exception exception)
		{
			_logger.Error(exception, "Error on disabling VPN pause");
			ChangeVpnState(stateBeforeResume, MostRecentLocation);
		}
	}

	/// <summary>
	/// Forwards the cancel only while Paused or Disabling; in any other pause state it does
	/// nothing.
	/// </summary>
	public async Task CancelPauseAsync(bool forcePause = false)
	{
		try
		{
			switch (PauseVpnState)
			{
			case PauseStates.Paused:
			case PauseStates.Disabling:
				await _pauseVpnClient.CancelPauseAsync(forcePause);
				break;
			}
		}
		catch (Exception exception)
		{
			_logger.Error(exception, "Error on canceling VPN pause");
		}
	}

	/// <summary>
	/// Disconnects only when Connected and the given location equals MostRecentLocation; Connecting
	/// or other states are left alone.
	/// </summary>
	public async Task TryDisconnectFrom(Location location, ConnectionChangeIntent disconnectIntent, bool isUserInput = false)
	{
		if (VpnState == Calvelix.Domain.VPN.VpnState.Connected && location.Equals(MostRecentLocation))
		{
			await Disconnect(disconnectIntent, isUserInput);
		}
	}

	/// <summary>
	/// Cancels any running Connect and moves to Disconnected before asking the controller, so the
	/// new state is published even if the controller call fails. Failures are published as
	/// DisconnectExceptionOccured without being awaited or rethrown; non-domain ones are wrapped as
	/// NotSpecified.
	/// </summary>
	public async Task Disconnect(ConnectionChangeIntent disconnectIntent, bool isUserInput = false, ConnectionReason connectionReason = ConnectionReason.Regular)
	{
		_isInteractivelyConnected = false;
		_isEnablingPauseVpn = false;
		_connectionReason = connectionReason;
		_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnectIntent, disconnectIntent, null, isWithAddressInformation: false, isWithUserInfo: true).Forget();
		_analyticsController.TriggerVpnStateEvent(VpnStateEvents.Actions.VpnDisconnectIntentLocation, disconnectIntent, null, isWithAddressInformation: true, isWithUserInfo: false).Forget();
		_reentrancyCancellationTokenSource?.Cancel();
		try
		{
			// Must come before UpdateToDisconnected, because ChangeVpnState reads this flag when
			// computing the alert and then resets it.
			_isDisconnectedByUser = isUserInput;
			UpdateToDisconnected(MostRecentLocation, disconnectIntent);
			await _compositeVpnConnectionController.Disconnect(false);
			await _dnsService.FlushDns();
		}
		catch (DomainException ex)
		{
			_eventAggregator.PublishOnUIThreadAsync(new DisconnectExceptionOccured
			{
				Exception = ex
			}).Forget();
		}
		catch (Exception exception)
		{
			_analyticsController.TriggerNonInteractiveEvent("VpnDisconnectException", exception.ToString()).Forget();
			_eventAggregator.PublishOnUIThreadAsync(new DisconnectExceptionOccured
			{
				Exception = new DomainException(DomainExceptionTypes.NotSpecified, exception)
			}).Forget();
		}
	}

	/// <summary>
	/// Locations whose OptimalType is None are returned as they are. Others are looked up in the
	/// location files by exact ordinal ConnectionName, falling back to the current value when there
	/// is no match.
	/// </summary>
	public async Task<Location> GetValidatedMostRecentLocation()
	{
		if (MostRecentLocation.OptimalType == OptimalLocationType.None)
		{
			return MostRecentLocation;
		}
		return (await _locationsManager.GetInitialLocationsFromFiles()).FirstOrDefault((Location l) => l.ConnectionName.Equals(MostRecentLocation.ConnectionName, StringComparison.Ordinal)) ?? MostRecentLocation;
	}

	public bool IsPauseVpnDisabled()
	{
		return PauseVpnState == PauseStates.Disabled;
	}

	/// <summary>
	/// The equality check means that setting the same location twice publishes only one change
	/// message.
	/// </summary>
	public void SetMostRecentLocation(Location location)
	{
		if (!location.Equals(MostRecentLocation))
		{
			MostRecentLocation = location;
			_eventAggregator.PublishOnUIThreadAsync(new MostRecentLocationChangedEventArgs(MostRecentLocation)).Forget();
		}
	}

	/// <summary>
	/// The session is stored before NotifySessionStarting publishes its id, and the Connecting
	/// state is published after that message.
	/// </summary>
	private async Task InitializeNewConnection(Option<Location> location, ConnectionChangeIntent analyticsLabel)
	{
		DateTimeOffset createdAt = _timeProvider.NowUtcWithOffset();
		VpnSession session = new VpnSession(Guid.NewGuid());
		_activeVpnSession = session;
		await NotifySessionStarting(session.ConnectionId, createdAt, analyticsLabel);
		ChangeVpnState(Calvelix.Domain.VPN.VpnState.Connecting, location, analyticsLabel);
	}

	/// <summary>
	/// Clears the session before publishing Disconnected, so GetActiveConnection returns None from
	/// then on.
	/// </summary>
	private void UpdateToDisconnected(Option<Location> location, ConnectionChangeIntent analyticsLabel = ConnectionChangeIntent.Unknown)
	{
		_activeVpnSession = Option<VpnSession>.None;
		ChangeVpnState(Calvelix.Domain.VPN.VpnState.Disconnected, location, analyticsLabel);
	}

	/// <summary>
	/// Checks cancellation before any work. The location is saved even when the controller's
	/// Connect later throws; that exception is reported to analytics and rethrown to the public
	/// Connect.
	/// </summary>
	private async Task Connect(Location location, CancellationToken cancellationToken)
	{
		cancellationToken.ThrowIfCancellationRequested();
		if (location is GeneralLocation generalLocation)
		{
			location = await _locationsManager.GetFastestGeneralLocation(generalLocation);
		}
		await _settingsStorage.SaveLastLocation(location);
		try
		{
			ICompositeVpnConnection compositeVpnConnectionController = _compositeVpnConnectionController;
			Location location2 = location;
			await compositeVpnConnectionController.Connect(location2, await CreateServiceCredentials(location.Type), cancellationToken);
		}
		catch (Exception exception)
		{
			_analyticsController.TriggerNonInteractiveEvent("VpnConnectException", exception.ToString()).Forget();
			throw;
		}
	}

	/// <summary>
	/// Cancellation is checked after the resolver returns but before any state is changed. The
	/// resolver's Option is returned as it is, resolved or not.
	/// </summary>
	private async Task<Option<Location>> TryResolveOptimal(Location location, ConnectionReason connectionReason, CancellationToken token)
	{
		OptimalResolveResult optimalResolveResult = await _optimalResolver.Resolve(location, connectionReason, token);
		if (optimalResolveResult.IsResolved)
		{
			Location value = optimalResolveResult.Location.Value;
			token.ThrowIfCancellationRequested();
			// Locations with a transit location become the most recent location right away.
			if (value.TransitLocation.HasValue)
			{
				SetMostRecentLocation(value);
			}
			ChangeVpnState(Calvelix.Domain.VPN.VpnState.Connecting, value);
		}
		return optimalResolveResult.Location;
	}

	/// <summary>
	/// Dedicated-IP locations use the stored dedicated credentials for the user's id; all other
	/// types use the user's service username and password.
	/// </summary>
	private async Task<ServiceCredentials> CreateServiceCredentials(LocationType type)
	{
		User user = await _userManager.GetCurrentUser();
		if (type == LocationType.DedicatedIp)
		{
			return (await _sensitiveDataStorage.GetDedicatedData(user.Id)).OpenVpnCredentials;
		}
		return new ServiceCredentials(user.ServiceUsername, user.ServicePassword);
	}

	private bool IsBackgroundServiceRunning()
	{
		return _serviceProvider.IsServiceRunning(_serviceStartUpMonitorOptions.ServiceName);
	}

	/// <summary>
	/// A drop is first judged against the state before the update, which may publish
	/// UnexpectedDisconnect. Next come a regular reconnect, then a manual one, and only if neither
	/// applies does the state change. For example: Connected, interactive and not manual; the
	/// controller reports Disconnected with a location; the computer is awake, no pause is being
	/// enabled and the service is running. This publishes a drop and starts Connect, and VpnState
	/// is not changed here.
	/// </summary>
	private Task GotVpnStatusFromServer(object sender, VpnStateChangedEventArgs e)
	{
		VpnState state = e.State;
		// Seeing Disconnecting or Disconnected while the service is stopped marks the drop, so
		// OnServiceRunning reconnects later.
		if ((state == Calvelix.Domain.VPN.VpnState.Disconnecting || state == Calvelix.Domain.VPN.VpnState.Disconnected) && !IsBackgroundServiceRunning())
		{
			_isDisconnectedBecauseServiceDropped = true;
		}
		// For multi-hop locations that are not disconnected, the reported location is replaced by
		// one built from MostRecentLocation with the reported resolved IP.
		if (e.Location.HasValue && e.Location.Value.TransitLocation.HasValue && e.State != Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			e = OverrideMultiHopVpnStateChangedEventArgs(e, e.Location.Value.ResolvedIp);
		}
		SendVpnConnectionDropEvent(e.Location);
		if (CanReconnect(e, isManual: false))
		{
			// The returned task completes when the reconnect completes; OnVpnStateChanged awaits
			// it.
			return Task.Run(async delegate
			{
				await Connect(e.Location.Value, ConnectionChangeIntent.ReconnectAfterUnexpectedDisconnect, ConnectionReason.ReconnectAfterDrop);
			});
		}
		if (CanReconnect(e, isManual: true))
		{
			return Task.Run(async delegate
			{
				await ConnectManually(MostRecentManualLocation, ConnectionChangeIntent.ReconnectManuallyAfterUnexpectedDisconnect, ConnectionReason.ReconnectAfterDrop);
			});
		}
		if (e.State == Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			SetWaitingForDisconnectTaskAndNullIt();
		}
		if (CanChangeState(sender, e.State))
		{
			ChangeVpnState(e.State, e.Location);
		}
		return Task.CompletedTask;
	}

	private void SendVpnConnectionDropEvent(Option<Location> location)
	{
		if (VpnState == Calvelix.Domain.VPN.VpnState.Connected && _isInteractivelyConnected)
		{
			_eventAggregator.PublishOnUIThreadAsync(new UnexpectedDisconnect()).Forget();
			_analyticsController.TriggerNonInteractiveEvent("VpnConnectionDrop", location.HasValue ? location.Value.ConnectionName : string.Empty).Forget();
		}
	}

	/// <summary>
	/// Every condition must hold: interactive, not sleeping, no pause being enabled, a kind
	/// matching IsManualConnection, currently Connected, a new state other than Reconnecting, a
	/// target present and the background service running.
	/// </summary>
	private bool CanReconnect(VpnStateChangedEventArgs e, bool isManual)
	{
		if (_isInteractivelyConnected && !_computerState.IsSleeping && !_isEnablingPauseVpn && isManual == IsManualConnection && VpnState == Calvelix.Domain.VPN.VpnState.Connected && e.State != Calvelix.Domain.VPN.VpnState.Reconnecting && (isManual ? MostRecentManualLocation != null : e.Location.HasValue))
		{
			return IsBackgroundServiceRunning();
		}
		return false;
	}

	/// <summary>
	/// The source is completed before the field is cleared. If CompareExchange finds that another
	/// source replaced it meanwhile, the field is left as it is and the method runs again to
	/// complete that newer source.
	/// </summary>
	private void SetWaitingForDisconnectTaskAndNullIt()
	{
		TaskCompletionSource<bool> taskCompletionSource = _waitForServiceDisconnectedStatusTaskSource;
		if (taskCompletionSource == null)
		{
			return;
		}
		taskCompletionSource.TrySetResult(result: true);
		if (Interlocked.CompareExchange(ref _waitForServiceDisconnectedStatusTaskSource, null, taskCompletionSource) != taskCompletionSource)
		{
			SetWaitingForDisconnectTaskAndNullIt();
		}
	}

	private bool IsConnectingAfterLogin(object sender, VpnState newState)
	{
		if (sender == this && VpnState == Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			return newState == Calvelix.Domain.VPN.VpnState.Connecting;
		}
		return false;
	}

	/// <summary>
	/// Connected is accepted unless the running Connect was cancelled. Connecting from Disconnected
	/// is accepted only when this instance is the sender. Any other new state is accepted only
	/// while Connected, so for example a Disconnected report during Connecting is ignored here.
	/// </summary>
	private bool CanChangeState(object sender, VpnState newState)
	{
		if (newState == Calvelix.Domain.VPN.VpnState.Connected)
		{
			return !(_reentrancyCancellationTokenSource?.IsCancellationRequested ?? false);
		}
		if (!IsConnectingAfterLogin(sender, newState))
		{
			return VpnState == Calvelix.Domain.VPN.VpnState.Connected;
		}
		return true;
	}

	/// <summary>
	/// Disconnecting becomes Disconnected. The alert is requested for a reconnect-after-drop reason
	/// without a user disconnect, or after a service drop. Disconnected locations are unresolved
	/// before they are stored. The published message carries the negated alert flag.
	/// </summary>
	private void ChangeVpnState(VpnState state, Option<Location> location, ConnectionChangeIntent analyticsLabel = ConnectionChangeIntent.Unknown)
	{
		bool showInternetAccessRestoredAlert = false;
		if (state == Calvelix.Domain.VPN.VpnState.Disconnecting)
		{
			state = Calvelix.Domain.VPN.VpnState.Disconnected;
		}
		if (state == Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			showInternetAccessRestoredAlert = (_connectionReason == ConnectionReason.ReconnectAfterDrop && !_isDisconnectedByUser) || _hasServiceDropped;
			_isDisconnectedByUser = false;
			_isEnablingPauseVpn = false;
		}
		if (state == Calvelix.Domain.VPN.VpnState.Disconnected && location.HasValue)
		{
			location = location.Value.UnResolveLocation();
		}
		if (VpnState != state)
		{
			_previousVpnState = VpnState;
		}
		VpnState = state;
		if (location.HasValue)
		{
			SetMostRecentLocation(location.Value);
		}
		_eventAggregator.PublishOnUIThreadAsync(new VpnStateChanged(Guid.Empty, VpnState, _compositeVpnConnectionController.GetCurrentVpnProtocol(), location, !showInternetAccessRestoredAlert, _connectionReason, IsManualConnection, PauseVpnState == PauseStates.Paused, analyticsLabel, _previousVpnState)).Forget();
		// Connection analytics fire on every call, including repeats of the same state.
		_connectionIntentAnalytics.TriggerVpnConnectionEvents(state);
	}

	/// <summary>
	/// For error code 1001 it compares the user's credentials before and after a refresh. If they
	/// differ, it reconnects with the AuthError intent and skips the disconnect and error message.
	/// Exceptions during that attempt are logged, and it goes on to disconnect and publish the
	/// error.
	/// </summary>
	private async void RaiseErrorOccured(object sender, VpnErrorOccuredEventArgs e)
	{
		if (e.Location.HasValue && e.Location.Value.TransitLocation.HasValue)
		{
			e = OverrideMultiHopVpnErrorOccuredEventArgs(e);
		}
		// Cleared first, so a state report that follows the error cannot start an automatic
		// reconnect.
		_isInteractivelyConnected = false;
		if (e.ErrorCode == 1001)
		{
			try
			{
				User user = await _userManager.GetCurrentUser();
				User user2 = await _userManager.RefreshCurrentUser();
				if (user.ServiceUsername != user2.ServiceUsername || user.ServicePassword != user2.ServicePassword)
				{
					await Connect(e.Location.Value, ConnectionChangeIntent.AuthError);
					return;
				}
			}
			catch (Exception exception)
			{
				_logger.Error(exception, "Exception, while got authorization error and tried to reconnect with renewed service credentials");
			}
		}
		UpdateToDisconnected(e.Location);
		await _eventAggregator.PublishOnCurrentThreadAsync(new VpnErrorOccurred
		{
			ErrorCode = e.ErrorCode,
			ErrorMessage = e.ErrorMessage,
			VpnProtocol = e.VpnProtocol,
			Location = e.Location
		});
	}

	/// <summary>
	/// Handlers stay attached until Dispose calls Unsubscribe, which removes the same four.
	/// </summary>
	private void Subscribe()
	{
		_compositeVpnConnectionController.VpnStateChanged += OnVpnStateChanged;
		_compositeVpnConnectionController.VpnErrorOccured += RaiseErrorOccured;
		_compositeVpnConnectionController.VpnErrorOccuredOnConnectionAttempt += PublishVpnErrorOccurredOnConnectionAttempt;
		_compositeVpnConnectionController.VpnStatePercentageChanged += OnVpnStatePercentageChanged;
	}

	private void Unsubscribe()
	{
		_compositeVpnConnectionController.VpnStateChanged -= OnVpnStateChanged;
		_compositeVpnConnectionController.VpnErrorOccured -= RaiseErrorOccured;
		_compositeVpnConnectionController.VpnErrorOccuredOnConnectionAttempt -= PublishVpnErrorOccurredOnConnectionAttempt;
		_compositeVpnConnectionController.VpnStatePercentageChanged -= OnVpnStatePercentageChanged;
	}

	/// <summary>
	/// Forwards the controller's progress value unchanged on the UI thread without awaiting it.
	/// </summary>
	private void OnVpnStatePercentageChanged(object sender, int percentage)
	{
		_eventAggregator.PublishOnUIThreadAsync(new VpnStatePercentageChanged
		{
			Percentage = percentage
		}).Forget();
	}

	/// <summary>
	/// Catches everything and logs a warning, because an exception leaving an async void handler
	/// cannot be observed by the raising controller.
	/// </summary>
	private async void OnVpnStateChanged(object sender, VpnStateChangedEventArgs args)
	{
		try
		{
			await GotVpnStatusFromServer(sender, args);
		}
		catch (Exception exception)
		{
			_logger.Warn("Failed to get vpn status from server with message: " + exception.Message);
		}
	}

	/// <summary>
	/// Published without being awaited; unlike RaiseErrorOccured, it leaves the connection state
	/// and flags untouched.
	/// </summary>
	private void PublishVpnErrorOccurredOnConnectionAttempt(object sender, VpnErrorOccuredEventArgs e)
	{
		_eventAggregator?.PublishOnCurrentThreadAsync(new VpnErrorOccurredOnConnectionAttempt
		{
			ErrorCode = e.ErrorCode,
			ErrorMessage = e.ErrorMessage,
			VpnProtocol = e.VpnProtocol,
			Location = e.Location
		}).Forget();
	}

	/// <summary>
	/// Clears the drop flags first. While Disconnected it tries stored auto-recovery and, if that
	/// does not run, disconnects with ReconnectAfterDrop so the restored-access alert is requested.
	/// It then reconnects to MostRecentLocation if still Connected or if the earlier server report
	/// came while the service was stopped. For example, a drop during a tunnel that recovery cannot
	/// restore gives Disconnect followed by Connect.
	/// </summary>
	private async Task OnServiceRunning()
	{
		_hasServiceDropped = false;
		bool shouldTryReconnect = _isDisconnectedBecauseServiceDropped;
		_isDisconnectedBecauseServiceDropped = false;
		// A pause that was still being disabled while disconnected is reported as Disabled.
		if (VpnState == Calvelix.Domain.VPN.VpnState.Disconnected && PauseVpnState == PauseStates.Disabling)
		{
			ChangePauseVpnState(PauseStates.Disabled);
		}
		bool connectionWasRecovered = false;
		if (VpnState == Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			connectionWasRecovered = await TryRecoverConnection();
			if (!connectionWasRecovered)
			{
				await Disconnect(ConnectionChangeIntent.ServiceRunning, isUserInput: false, ConnectionReason.ReconnectAfterDrop);
			}
		}
		if (!connectionWasRecovered && (VpnState == Calvelix.Domain.VPN.VpnState.Connected || shouldTryReconnect))
		{
			await Connect(MostRecentLocation, ConnectionChangeIntent.ReconnectAutomaticallyOnConnectionRecovery, ConnectionReason.ReconnectAfterDrop);
		}
	}

	/// <summary>
	/// Resets pause to Disabled and, unless already Disconnected, moves to Disconnected at the most
	/// recent location and tells the UI the service dropped.
	/// </summary>
	private async Task OnServiceNotRunning()
	{
		_hasServiceDropped = true;
		if (PauseVpnState != PauseStates.Disabled)
		{
			ChangePauseVpnState(PauseStates.Disabled);
		}
		if (VpnState != Calvelix.Domain.VPN.VpnState.Disconnected)
		{
			UpdateToDisconnected(MostRecentLocation);
			await _eventAggregator.PublishOnUIThreadAsync(new VpnDisconnectedBecauseServiceDropped());
		}
	}

	/// <summary>
	/// Publishes the message instead of setting PauseVpnState, which changes only through the
	/// PauseStateChanged handler.
	/// </summary>
	private void ChangePauseVpnState(PauseStates state)
	{
		_eventAggregator.PublishOnUIThreadAsync(new Calvelix.ServiceContracts.PauseVpn.PauseStateChanged
		{
			State = state
		}).Forget();
	}

	/// <summary>
	/// Builds a DoubleLocation when MostRecentLocation has a transit location, otherwise a plain
	/// Location; all other arguments are copied unchanged.
	/// </summary>
	private VpnStateChangedEventArgs OverrideMultiHopVpnStateChangedEventArgs(VpnStateChangedEventArgs args, string resolvedIp)
	{
		Location location = (MostRecentLocation.TransitLocation.HasValue ? new DoubleLocation(MostRecentLocation, resolvedIp) : new Location(MostRecentLocation, resolvedIp));
		return new VpnStateChangedEventArgs(args.State, args.CurrentProtocol, location, args.IsDoneWithIntent, args.PauseDuration, args.AnalyticsLabel, args.EnablingPause, args.ConnectionReason);
	}

	/// <summary>
	/// Only the location is replaced, by MostRecentLocation; code, message, state and protocol are
	/// copied.
	/// </summary>
	private VpnErrorOccuredEventArgs OverrideMultiHopVpnErrorOccuredEventArgs(VpnErrorOccuredEventArgs args)
	{
		return new VpnErrorOccuredEventArgs(args.ErrorCode, args.ErrorMessage, args.VpnState, args.VpnProtocol, MostRecentLocation);
	}

	/// <summary>
	/// Returns true once Connect returns, including when Connect handled a DomainException itself;
	/// returns false when recovery is disabled, there are no details, or an exception escapes.
	/// </summary>
	private async Task<bool> TryRecoverConnection()
	{
		try
		{
			if (!(await _connectionAutoRecoveryStorage.IsAutoRecoveryEnabled()))
			{
				return false;
			}
			ConnectionAutoRecoveryDetails autoRecoveryDetails = await _connectionAutoRecoveryStorage.GetAutoRecoveryDetails();
			if (autoRecoveryDetails == null)
			{
				return false;
			}
			await Connect(autoRecoveryDetails.Location, ConnectionChangeIntent.ReconnectOnConnectionRecovery, ConnectionReason.Regular);
			return true;
		}
		catch (Exception exception)
		{
			_logger.Error(exception, "Error on recovering a connection");
			return false;
		}
	}

	/// <summary>
	/// Awaited, so the session message is published before InitializeNewConnection moves the state
	/// to Connecting.
	/// </summary>
	private async Task NotifySessionStarting(Guid sessionId, DateTimeOffset createdAt, ConnectionChangeIntent analyticsLabel)
	{
		await _eventAggregator.PublishOnUIThreadAsync(new VpnSessionStarting
		{
			SessionId = sessionId,
			AnalyticsLabel = analyticsLabel,
			CreatedAt = createdAt
		});
	}
}
