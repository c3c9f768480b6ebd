/*
 * Bridges IP rotator changes to the event aggregator. The stored rotating setting becomes
 * ListenIpRotatorChanged, and the rotator's availability becomes IpRotatorAvailabilityChanged.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.IpRotator;
using Calvelix.Domain.IpRotator.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;


namespace Calvelix.Application.EventSubscriptions;

public class IpRotatorEvents : EventBase
{
	private readonly IEventAggregator _eventAggregator;
	private readonly IIpRotatorStatus _ipRotatorStatus;
	private readonly SettingsStorage _settings;

	public IpRotatorEvents(IIpRotatorStatus ipRotatorStatus, SettingsStorage settings, IComponentContext context, IEventAggregator eventAggregator)
		: base(context)
	{
		_ipRotatorStatus = ipRotatorStatus;
		_settings = settings;
		_eventAggregator = eventAggregator;
	}

	public override void SubscribeToEvents()
	{
		_settings.IpRotatingChanged += delegate(object _, bool isEnabled)
		{
			// Only this handler wraps the publish in Execute.OnUIThread. The availability handler
			// calls PublishOnUIThreadAsync directly. In both handlers the publish task is
			// discarded.
			Execute.OnUIThread(delegate
			{
				_eventAggregator.PublishOnUIThreadAsync(new ListenIpRotatorChanged(isEnabled));
			});
		};
		_ipRotatorStatus.OnIpRotatorAvailabilityChanged += delegate(object _, IpRotatorAvailabilityEventArgs args)
		{
			// The availability and the HasAvailabilityChanged flag are both copied unchanged from
			// the event args.
			_eventAggregator.PublishOnUIThreadAsync(new IpRotatorAvailabilityChanged(args.IsAvailable, args.HasAvailabilityChanged));
		};
	}
}
