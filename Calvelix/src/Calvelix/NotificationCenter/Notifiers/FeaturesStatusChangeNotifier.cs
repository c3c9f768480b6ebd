/*
 * Turns a change to any of five feature settings into one FeatureFilterStateChanged event
 * published on the UI thread. Listeners that depend on NotificationCenterFeatureFilter results can
 * then re-evaluate without subscribing to each setting event. Every handler ignores the incoming
 * message's contents.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.NotificationCenter.Events;

namespace Calvelix.NotificationCenter.Notifiers;

public class FeaturesStatusChangeNotifier :
    IHandle<KillSwitchToggled>,
    IHandle<CleanWebChanged>,
    IHandle<OnNoBordersStatusChanged>,
    IHandle<AutoConnectStatusChanged>,
    IHandle<ListenIpRotatorChanged>
{
    private readonly IEventAggregator _eventAggregator;

    public FeaturesStatusChangeNotifier(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
    {
        await NotifyStateChanged();
    }

    public async Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
    {
        await NotifyStateChanged();
    }

    public async Task HandleAsync(KillSwitchToggled message, CancellationToken cancellationToken)
    {
        await NotifyStateChanged();
    }

    public async Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        await NotifyStateChanged();
    }

    public async Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        await NotifyStateChanged();
    }

    /// <summary>
    /// The event carries no data, so receivers must query the current feature state themselves.
    /// </summary>
    private async Task NotifyStateChanged()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new FeatureFilterStateChanged());
    }
}
