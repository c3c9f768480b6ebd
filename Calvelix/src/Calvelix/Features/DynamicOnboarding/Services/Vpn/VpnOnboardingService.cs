/*
 * Follows VPN onboarding through the connection step and reports the result through
 * CompletionStatus, with the use case fixed at Security. Each StartListening method loads its
 * task's timeout from the onboarding config and then subscribes to dialog, VPN state and
 * pause-state messages; StopListeningForEvents releases them. The first Connecting or Disconnected
 * state after subscribing counts as the connection start and arms a timeout. A later Connected
 * state, a dialog closing, or the timeout firing settles the status and publishes a matching
 * message.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Messages;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.VPN;
using Calvelix.Dialogs.Messages;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Infrastructure.Messaging.Reactive;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Domain.Features.DynamicOnboarding.TaskConfigs;
using static Calvelix.Application.Resources.Texts;

namespace Calvelix.Features.DynamicOnboarding.Services.Vpn;

public class VpnOnboardingService : IVpnOnboardingService
{
    /// <summary>
    /// Built once from the factory. Each connection start arms it, and a connection or an opened
    /// dialog stops it.
    /// </summary>
    private readonly IScheduler _connectionTimeoutScheduler;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IOnboardingRepository _onboardingRepository;
    private readonly IEventAggregator _eventAggregator;
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

    /// <summary>
    /// Stored so they can be disposed later. The ?. disposal means stopping before any start does
    /// nothing.
    /// </summary>
    private IDisposable _vpnStateChangedSubscription;
    private IDisposable _dialogOpenedSubscription;
    private IDisposable _lastDialogClosedSubscription;
    private IDisposable _vpnPauseStateChangedSubscription;

    /// <summary>
    /// Becomes true on the first Connecting or Disconnected state of a listening session. Pause
    /// handling works only while it is false; dialog handling works only while it is true.
    /// </summary>
    private bool _isConnectionStarted;

    /// <summary>
    /// Initially the options value. A successful config load replaces it, and the new value
    /// persists across sessions.
    /// </summary>
    private TimeSpan _connectionTimeout;

    public VpnOnboardingService(
        ISchedulerFactory schedulerFactory,
        IVpnConnectionManager vpnConnectionManager,
        IOnboardingRepository onboardingRepository,
        VpnOnboardingOptions options,
        IEventAggregator eventAggregator,
        IFeatureAvailabilityProvider featureAvailabilityProvider)
    {
        _connectionTimeoutScheduler = schedulerFactory.CreateScheduler();
        _vpnConnectionManager = vpnConnectionManager;
        _onboardingRepository = onboardingRepository;
        _eventAggregator = eventAggregator;
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _connectionTimeout = options.VpnConnectionTimeout;
    }

    public ProductOnboardingCompletionStatus CompletionStatus { get; private set; }

    /// <summary>
    /// Always Security, whatever the product definition says.
    /// </summary>
    public VpnOnboardingUseCase UseCase => VpnOnboardingUseCase.Security;

    public async Task<OnboardingProductDetails> GetProductDetails()
    {
        // The migration finishes before the first-connection flag is read.
        await _onboardingRepository.MigrateVpnPrecondition();

        var isVpnProductAvailable =
            await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Vpn);

        var isFirstVpnConnectionMade = await _onboardingRepository.GetIsFirstVpnConnectionMade();

        return new OnboardingProductDetails
        {
            IsAvailable = isVpnProductAvailable,
            ProductName = "VPN",
            IsAlreadyOnboarded = isFirstVpnConnectionMade
        };
    }

    public async Task StartListeningForVpnLocationsConnectionEvents()
    {
        var result = await _onboardingRepository.GetOnboardingTaskConfig<VpnShowLocationsTaskConfig>("vpnShowLocations");

        // A failed config result keeps the earlier timeout. Subscribing happens regardless.
        result.OnSuccess(a => SetConnectionTimeout(a.ConnectionTimeout));
        
        StartListeningForEvents();
    }

    public async Task StartListeningForVpnFirstConnectionEvents()
    {
        var result = await _onboardingRepository.GetOnboardingTaskConfig<VpnFirstConnectionTaskConfig>("vpnFirstConnection");

        result.OnSuccess(a => SetConnectionTimeout(a.ConnectionTimeout));
        
        StartListeningForEvents();
    }

    public void StopListeningForEvents()
    {
        _dialogOpenedSubscription?.Dispose();
        _vpnStateChangedSubscription?.Dispose();
        _lastDialogClosedSubscription?.Dispose();
        _vpnPauseStateChangedSubscription?.Dispose();
    }

    public bool IsVpnConnected => _vpnConnectionManager.VpnState == VpnState.Connected;

    public bool IsVpnPaused => _vpnConnectionManager.PauseVpnState == PauseStates.Paused;

    public void StartListeningForEvents()
    {
        // Cleared so a new session waits for a fresh connection start.
        _isConnectionStarted = false;

        _dialogOpenedSubscription = SubscribeToDialogOpenedMessage();
        _lastDialogClosedSubscription = SubscribeToLastDialogClosedMessage();
        _vpnStateChangedSubscription = SubscribeToVpnStateChanged();
        _vpnPauseStateChangedSubscription = SubscribeToPauseVpnStateChanged();
    }

    public void Initialize()
    {
        // Only a current Connected state counts as Completed; anything else gives NotCompleted.
        SetCompletionStatusByVpnState(_vpnConnectionManager.VpnState);
    }

    /// <summary>
    /// Does nothing, so UseCase stays Security.
    /// </summary>
    public void SetUseCase(VpnOnboardingUseCase useCase)
    {
    }

    private void StartScheduler()
    {
        // With a config timeout of 20 seconds, HandleVpnConnectionTimeout fires 20 seconds later
        // unless StopScheduler cancels it.
        _connectionTimeoutScheduler.ExecuteAfter(_connectionTimeout, HandleVpnConnectionTimeout);
    }

    private void StopScheduler()
    {
        _connectionTimeoutScheduler.Stop();
    }

    private async Task HandleVpnConnectionTimeout()
    {
        var vpnState = _vpnConnectionManager.VpnState;

        // A connection still Connecting or Disconnected is torn down with the onboarding-timeout
        // intent. PartiallyCompleted is set in every case.
        if (vpnState is VpnState.Connecting or VpnState.Disconnected)
        {
            await _vpnConnectionManager.Disconnect(ConnectionChangeIntent.OnboardingTimeout);
        }
        SetCompletionStatus(ProductOnboardingCompletionStatus.PartiallyCompleted);

        await _eventAggregator.PublishOnCurrentThreadAsync(new ConnectionTimeOut());
    }

    private void SetConnectionTimeout(int connectionTimeoutInSeconds)
    {
        // Converts whole seconds from the config; 60 becomes one minute.
        _connectionTimeout = TimeSpan.FromSeconds(connectionTimeoutInSeconds);
    }

    private IDisposable SubscribeToDialogOpenedMessage()
    {
        return _eventAggregator.Observe<DialogOpened>()
            .Subscribe(HandleDialogOpenedMessage);
    }

    private IDisposable SubscribeToVpnStateChanged()
    {
        return _eventAggregator.Observe<VpnStateChanged>()
            .Subscribe(HandleVpnStateChanged);
    }

    private IDisposable SubscribeToPauseVpnStateChanged()
    {
        return _eventAggregator.Observe<PauseVpnState>()
            .Subscribe(HandleVpnPauseStateChanged);
    }

    private void HandleVpnPauseStateChanged(PauseVpnState obj)
    {
        // Before the connection starts, pause turning Disabled resets the status to NotCompleted;
        // any other pause state is ignored.
        if (_isConnectionStarted || obj.State != PauseStates.Disabled) return;
        SetCompletionStatus(ProductOnboardingCompletionStatus.NotCompleted);
        _eventAggregator.PublishOnCurrentThreadAsync(new VpnPauseDisabled());
    }

    private IDisposable SubscribeToLastDialogClosedMessage()
    {
        return _eventAggregator.Observe<LastDialogClosedMessage>()
            .Subscribe(HandleLastDialogClosedMessage);
    }

    private void SetCompletionStatusByVpnState(VpnState vpnState)
    {
        var status = vpnState == VpnState.Connected
            ? ProductOnboardingCompletionStatus.Completed
            : ProductOnboardingCompletionStatus.NotCompleted;

        SetCompletionStatus(status);
    }

    private void HandleLastDialogClosedMessage(LastDialogClosedMessage obj)
    {
        // Skipped before the connection starts and for the other-VPN-detected dialog, matching the
        // filter in HandleDialogOpenedMessage.
        if (!_isConnectionStarted || obj.DialogWindow.IsDescriptionEqual(OtherVpnDetected_AvoidIssues)) return;

        // Both conditions must hold for Completed. For example, another dialog closing while
        // Connected still gives NotCompleted.
        var status= obj.DialogWindow.IsDescriptionEqual(Disconnect_ModalDescription_Text) &&
                    _vpnConnectionManager.VpnState == VpnState.Connected
            ? ProductOnboardingCompletionStatus.Completed
            : ProductOnboardingCompletionStatus.NotCompleted;
        
        SetCompletionStatus(status);

        _eventAggregator.PublishOnCurrentThreadAsync(new LastDialogClosed());
    }

    private void HandleDialogOpenedMessage(DialogOpened obj)
    {
        if (!_isConnectionStarted || obj.DialogWindow.IsDescriptionEqual(OtherVpnDetected_AvoidIssues)) return;

        // A relevant dialog ends state tracking and cancels the timeout, which leaves the result
        // to the dialog-closed handler until listening restarts.
        _vpnStateChangedSubscription?.Dispose();
        StopScheduler();
    }

    private void HandleVpnStateChanged(VpnStateChanged obj)
    {
        switch (obj.State)
        {
            // Completes only when Connected follows a state other than Disconnected, such as
            // Connecting.
            case VpnState.Connected when obj.PreviousState != VpnState.Disconnected:
                StopScheduler();
                SetCompletionStatus(ProductOnboardingCompletionStatus.Completed);
                _eventAggregator.PublishOnCurrentThreadAsync(new VpnConnected());
                break;
            // The guard applies to both states: only the first such state starts the timeout, and
            // later ones fall through.
            case VpnState.Connecting or VpnState.Disconnected when !_isConnectionStarted:
                _eventAggregator.PublishOnCurrentThreadAsync(new ConnectionStarted());
                _isConnectionStarted = true;
                StartScheduler();
                break;
        }
    }

    private void SetCompletionStatus(ProductOnboardingCompletionStatus status)
    {
        // The single place where CompletionStatus is written.
        CompletionStatus = status;
    }
}
