/*
 * Drives the start screen shown before sign-in. It hosts the login view model as a child screen
 * and tracks a loading flag that a ShowLoginMessage clears. It reacts to restricted-API-mode
 * events by showing or hiding a notification and one line per restriction level. When a VPN state
 * sync reports a manual connection that is now disconnected, it publishes a message to show the
 * manual-connected screen. That message is built from the first stored manual location.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.ViewModels;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.ManualConnect.Messages;
using Calvelix.Utilities;

namespace Calvelix.Anonymous.Start.ViewModels;

/// <summary>
/// AllActive keeps every activated child active at once; Login becomes one such child in
/// OnInitializeAsync.
/// </summary>
public class StartViewModel : Conductor<Screen>.Collection.AllActive,
    IHandle<RestrictedDomainMode>,
    IHandle<VpnStateSynchronized>,
    IHandle<Calvelix.Anonymous.Authentication.Messages.ShowLoginMessage>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly IEventAggregator _eventAggregator;

    private bool _isRestrictionNotificationVisible;
    private bool _isStandardApiVisible;
    private bool _isPtrApiVisible;
    private bool _isTimeDomainVisible;
    private bool _isTimeProxyVisible;

    public StartViewModel(
        ISettingsStorage settingsStorage,
        IEventAggregator eventAggregator,
        LoginViewModel login)
    {
        _settingsStorage = settingsStorage;
        _eventAggregator = eventAggregator;
        Login = login;
    }

    /// <summary>
    /// A plain auto-property rather than Set-backed, so StartLoading and FinishLoading must raise
    /// the change notification themselves.
    /// </summary>
    public bool IsLoading { get; private set; }

    public bool IsRestrictionNotificationVisible
    {
        get => _isRestrictionNotificationVisible;
        set => Set(ref _isRestrictionNotificationVisible, value);
    }

    public bool IsStandardApiVisible
    {
        get => _isStandardApiVisible;
        set => Set(ref _isStandardApiVisible, value);
    }

    public bool IsPtrApiVisible
    {
        get => _isPtrApiVisible;
        set => Set(ref _isPtrApiVisible, value);
    }

    public bool IsTimeDomainVisible
    {
        get => _isTimeDomainVisible;
        set => Set(ref _isTimeDomainVisible, value);
    }

    public bool IsTimeProxyVisible
    {
        get => _isTimeProxyVisible;
        set => Set(ref _isTimeProxyVisible, value);
    }

    public LoginViewModel Login { get; }

    public Task HandleAsync(RestrictedDomainMode message, CancellationToken cancellationToken)
    {
        // Each stricter mode shows one more line on top of the previous ones. Ptr shows the
        // notification plus the Standard and Ptr lines. TimeDomain adds the TimeDomain line, and
        // TimeProxy shows all five. Standard and any unknown mode hide everything.
        switch (message.CurrentRestrictedApiMode)
        {
            case RestrictedApiMode.Ptr:
                SetRestrictedModeNotification(true, true, true, false, false);

                break;
            case RestrictedApiMode.TimeDomain:
                SetRestrictedModeNotification(true, true, true, true, false);

                break;
            case RestrictedApiMode.TimeProxy:
                SetRestrictedModeNotification(true, true, true, true, true);

                break;
            case RestrictedApiMode.Standard:
            default:
                SetRestrictedModeNotification(false, false, false, false, false);
                break;
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(Calvelix.Anonymous.Authentication.Messages.ShowLoginMessage message, CancellationToken cancellationToken)
    {
        // Loading ends once the login screen is requested.
        FinishLoading();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnStateSynchronized message, CancellationToken cancellationToken)
    {
        // Acts only on a manual connection that has reached Disconnected; a null message or any
        // other state is ignored.
        if (message is not null && message.IsManualConnection && message.VpnState == VpnState.Disconnected)
        {
            // Only the first stored manual location is used. An empty list yields null, and then
            // no message is published.
            var lastManualLocation = (await _settingsStorage.GetManualLocations()).FirstOrDefault();

            if (lastManualLocation is not null)
            {
                await ShowManualConnectedScreen(lastManualLocation);
            }
        }
    }

    public void StartLoading()
    {
        IsLoading = true;
        NotifyOfPropertyChange(nameof(IsLoading));
    }

    public void FinishLoading()
    {
        IsLoading = false;
        NotifyOfPropertyChange(nameof(IsLoading));
    }

    /// <summary>
    /// On each activation the restriction notification and every line are hidden, until a
    /// RestrictedDomainMode message sets them again.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken token)
    {
        SetRestrictedModeNotification(false, false, false, false, false);
        return Task.CompletedTask;
    }

    protected override async Task OnInitializeAsync(CancellationToken token)
    {
        // The login child is activated once, at first initialization, not on every activation.
        await ActivateItemAsync(Login, token);
        await base.OnActivateAsync(token);
    }

    private async Task ShowManualConnectedScreen(ManualLocation lastManualLocation)
    {
        // Formats host, port and protocol as the screen text; for example, host h, port 443 and
        // protocol UDP give "h:443 (UDP)".
        var lastManualLocationMessage = $"{lastManualLocation.Host}:{lastManualLocation.Port} ({lastManualLocation.Protocol})";
        var showManualConnectedScreenMessage = new ShowManualConnectedMessage(lastManualLocationMessage);
        await _eventAggregator.PublishOnUIThreadAsync(showManualConnectedScreenMessage);
    }

    /// <summary>
    /// Parameters map one-to-one, in order, onto the five visibility properties, and each Set
    /// raises its own change notification.
    /// </summary>
    private void SetRestrictedModeNotification(bool isRestrictionNotificationVisible, bool isStandardApiVisible,
        bool isPtrApiVisible, bool isTimeDomainVisible, bool isTimeProxyVisible)
    {
        IsRestrictionNotificationVisible = isRestrictionNotificationVisible;
        IsStandardApiVisible = isStandardApiVisible;
        IsPtrApiVisible = isPtrApiVisible;
        IsTimeDomainVisible = isTimeDomainVisible;
        IsTimeProxyVisible = isTimeProxyVisible;
    }
}
