/*
 * Forwards each change event raised by SettingsStorage to the event aggregator as a message of its
 * own type, so UI and other subscribers learn of settings changes without referencing storage.
 * SubscribeToEvents is meant to run once: calling it again would attach a second handler to each
 * event and publish every message twice. Most handlers start the publish on the UI thread and
 * discard the task with `_ =`, so the settings code that raised the event does not wait for
 * subscribers.
 */
using Autofac;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Application.EventSubscriptions
{
	public class SettingsEvents : EventBase
	{
		private readonly SettingsStorage _settings;
		private readonly IEventAggregator _eventAggregator;

		public SettingsEvents(IComponentContext context, SettingsStorage settings, IEventAggregator eventAggregator) : base(context)
		{
			_settings = settings;
			_eventAggregator = eventAggregator;
		}

		public override void SubscribeToEvents()
		{
			_settings.LocalNetworkAvailabilityChanged += (sender, isAvailable) => _ = _eventAggregator.PublishOnUIThreadAsync(new LocalNetworkVisibilityChanged(isAvailable));

			_settings.ExperimentHeadersChanged += (sender, experiments) => _ = _eventAggregator.PublishOnUIThreadAsync(new ExperimentsChanged
			{
				Experiments = experiments
			});

			// The auto-connect status is split into a message carrying both IsOn and
			// ShouldConnectImmediately, so subscribers can tell whether to connect right away.
			_settings.AutoConnectStatusChanged += (sender, autoConnectStatus) => _ = _eventAggregator.PublishOnUIThreadAsync(new AutoConnectStatusChanged
			{
				IsOn = autoConnectStatus.IsOn,
				ShouldConnectImmediately = autoConnectStatus.ShouldConnectImmediately
			});

			_settings.AutoConnectLocationChanged += (sender, newLocation) => _ = _eventAggregator.PublishOnUIThreadAsync(new AutoConnectLocationChanged
			{
				NewLocation = newLocation
			});

			_settings.CleanWebChanged += (_, isOn) => _ = _eventAggregator.PublishOnUIThreadAsync(new CleanWebChanged(isOn));

			_settings.RecentLocationsUpdated += (sender, list) => _ = _eventAggregator.PublishOnUIThreadAsync(new RecentLocationsUpdated
			{
				RecentLocations = list
			});

			// The RestrictedModeChange setting is published under the OnNoBordersStatusChanged
			// message type, so subscribers must listen for that name.
			_settings.RestrictedModeChange += (_, isOn) => _ = _eventAggregator.PublishOnUIThreadAsync(new OnNoBordersStatusChanged
			{
				IsOn = isOn
			});

			// Unlike most handlers here, this one and the protocol handler await the publish
			// inside an async lambda. ToArray gives subscribers a new array rather than the list
			// passed by the event source.
			_settings.TrustedNetworksChanged += async (_, list) => await _eventAggregator.PublishOnUIThreadAsync(new TrustedNetworksChanged
			{
				NewTrustedNetworks = list.ToArray()
			});

			_settings.VpnProtocolChanged += async (_, protocol) => await _eventAggregator.PublishOnUIThreadAsync(new VpnProtocolChanged
			{
				Protocol = protocol
			});

			_settings.AppSplitTunnelStatusChanged += (_, newStatus) => _ = _eventAggregator.PublishOnUIThreadAsync(new AppSplitTunnelStatusChanged(newStatus));

			_settings.ReverseAppSplitTunnelStatusChanged += (_, newStatus) => _ = _eventAggregator.PublishOnUIThreadAsync(new ReverseAppSplitTunnelStatusChanged(newStatus));

			_settings.WebsitesSplitTunnelStatusChanged += (_, newStatus) => _ = _eventAggregator.PublishOnUIThreadAsync(new WebsitesSplitTunnelStatusChanged(newStatus));

			_settings.SplitTunneledAppsChanged += (_, apps) => _ = _eventAggregator.PublishOnUIThreadAsync(new SplitTunneledAppsChanged(apps));

			_settings.ReverseSplitTunneledAppsChanged += (_, apps) => _ = _eventAggregator.PublishOnUIThreadAsync(new ReverseSplitTunneledAppsChanged(apps));

			_settings.SplitTunneledWebsitesChanged += (_, websites) => _ = _eventAggregator.PublishOnUIThreadAsync(new SplitTunneledWebsitesChanged(websites));

			_settings.CrashReportingChanged += (_, isOn) => _ = _eventAggregator.PublishOnUIThreadAsync(new CrashReportingChanged(isOn));

			_settings.DarkModeChanged += (_, isOn) => _ = _eventAggregator.PublishOnUIThreadAsync(new DarkModeChanged(isOn));

			// These two counters are published on the thread that raised the event and are not
			// marshalled to the UI thread.
			_settings.ReferralLinkCopied += (_, times) => _ = _eventAggregator.PublishOnCurrentThreadAsync(new ReferralLinkCopyNumberChanged { Times = times });

			_settings.TicketsSentNumberChanged += (_, number) => _ = _eventAggregator.PublishOnCurrentThreadAsync(new TicketsSentNumberChanged { Number = number });

			_settings
				.MaliciousNetworkDetectionSettingsChanged += (_, maliciousNetworkDetection) => _eventAggregator
					.PublishOnUIThreadAsync(
						new MaliciousNetworkDetectionSettingsChanged(maliciousNetworkDetection));
		}
	}
}
