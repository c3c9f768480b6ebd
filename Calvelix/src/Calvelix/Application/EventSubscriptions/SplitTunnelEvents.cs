/*
 * Reacts to update failures from the IP and app split-tunneling components by showing an error
 * dialog and switching the failed feature off in settings. SubscribeToEvents must be called once
 * to attach both handlers. Unlike its sibling subscription classes, it does not derive from
 * EventBase. The dialog is queued on the UI thread and not awaited, so the settings are saved
 * while the dialog may still be open.
 */
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Settings;
using Calvelix.Dialogs;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.EventSubscriptions
{
	public class SplitTunnelEvents
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IpSplitTunnelingManager _ipSplitTunnelingManager;
		private readonly IAppSplitTunnelingService _appSplitTunnelingService;
		private readonly ILegacyDialogManager _dialogManager;
		private readonly SettingsStorage _settings;

		public SplitTunnelEvents(
			IEventAggregator eventAggregator,
			IpSplitTunnelingManager ipSplitTunnelingManager,
			IAppSplitTunnelingService appSplitTunnelingService,
			ILegacyDialogManager dialogManager,
			SettingsStorage settings)
		{
			_eventAggregator = eventAggregator;
			_ipSplitTunnelingManager = ipSplitTunnelingManager;
			_appSplitTunnelingService = appSplitTunnelingService;
			_dialogManager = dialogManager;
			_settings = settings;
		}

		public void SubscribeToEvents()
		{
			_ipSplitTunnelingManager.OnUpdateSplitTunnelDomainException += async (a, dex) =>
			{
				ShowDomainException(Texts.ErrorScreen_ErrorHeader_WhitelisterForWebpagesStartProblem, dex, "StartWhitelisterForWebpagesFailed");

				await _settings.SaveIpSplitTunnelingEnabled(false);
			};

			_appSplitTunnelingService.OnUpdateSplitTunnelDomainException += async (a, dex) =>
			{
				ShowDomainException(Texts.ErrorScreen_ErrorHeader_UpdateAppWhitelisterProblem, dex, "UpdateWhitelisterForAppsSettingsFailed");

				// Both the reverse and the normal app split-tunneling settings are turned off, so
				// neither mode stays enabled after a failed app update.
				await _settings.SaveReverseAppSplitTunnelingEnabled(false);
				await _settings.SaveAppSplitTunnelingEnabled(false);
			};
		}

		private void ShowDomainException(string headerText, DomainException dex, string analyticsName)
		{
			// Unauthorized failures show no dialog, but the calling handler still disables the
			// feature afterwards.
			if (dex.DomainType == DomainExceptionTypes.Unauthorized)
			{
				return;
			}

			_ = Execute.OnUIThreadAsync(async () =>
			{
				await _dialogManager.Show(
					DialogTemplate.DialogIconType.Error,
					headerText,
					new LocalizedString(
						"ErrorScreen_Text_ErrorDetailsWithContactSupport",
						new LocalizedString(dex)).ToString(),
					null,
					Texts.ContactSupport,
					null,
					null,
					async () =>
					{
						// The Contact Support button publishes a ShowBrowserMessage for the
						// ContactUs link type on the aggregator.
						await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(
							LinkType.ContactUs,
							false,
							false,
							false,
							"",
							BrowserMessageSource.Undefined));
					},
					null,
					null,
					null,
					analyticsName);
			});
		}
	}
}
