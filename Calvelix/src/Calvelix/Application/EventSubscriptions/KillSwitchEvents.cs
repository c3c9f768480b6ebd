/*
 * Turns kill switch client events into aggregator messages and, after an intentional VPN
 * connection, explains the kill switch once. SubscribeToEvents maps option, toggle and internet
 * kill changes to KillSwitchOptionChanged, KillSwitchToggled and InternetKilledChanged. It shows a
 * problem dialog when toggling fails. On VpnStateChanged, ShouldExplainKillSwitch decides whether
 * to show a warning dialog. The dialog's callbacks store a flag in settings, and
 * ShouldExplainKillSwitch reads that flag to suppress later dialogs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Dialogs.KillSwitch;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;


namespace Calvelix.Application.EventSubscriptions;

public partial class KillSwitchEvents : EventBase, IHandle<VpnStateChanged>
{
	private readonly IKillSwitchClient _killSwitchClient;

	private readonly SettingsStorage _settingsStorage;

	private readonly ILegacyDialogManager _dialogManager;

	private readonly KillSwitchGenericDialogs _killSwitchDialogs;

	private readonly IEventAggregator _eventAggregator;

	public KillSwitchEvents(IComponentContext context, IKillSwitchClient killSwitchClient, SettingsStorage settingsStorage, ILegacyDialogManager dialogManager, KillSwitchGenericDialogs killSwitchDialogs, IEventAggregator eventAggregator)
		: base(context)
	{
		_killSwitchClient = killSwitchClient;
		_settingsStorage = settingsStorage;
		_dialogManager = dialogManager;
		_killSwitchDialogs = killSwitchDialogs;
		_eventAggregator = eventAggregator;
	}

	public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
	{
		if (await ShouldExplainKillSwitch(message))
		{
			// SaveKillSwitchExplained fills two of the callback slots of Show, so the flag is
			// saved through either of them.
			await _dialogManager.Show(DialogTemplate.DialogIconType.Warning, Texts.KillSwitchChanges_Header_Text, Texts.KillSwitchChanges_Description_Text, null, Texts.OkScreen_ButtonText_GotIt, null, null, SaveKillSwitchExplained, null, null, SaveKillSwitchExplained, null);
		}
	}

	public override void SubscribeToEvents()
	{
		_killSwitchClient.OnKillSwitchOptionChanged += delegate(object _, bool isOn)
		{
			_eventAggregator.PublishOnUIThreadAsync(new KillSwitchOptionChanged(isOn));
		};
		_killSwitchClient.OnKillSwitchChanged += async delegate(object _, bool isOn)
		{
			await _eventAggregator.PublishOnUIThreadAsync(new KillSwitchToggled
			{
				IsOn = isOn
			});
		};
		_killSwitchClient.OnInternetKillChanged += delegate(object _, bool isOn)
		{
			_eventAggregator.PublishOnUIThreadAsync(new InternetKilledChanged
			{
				IsKilled = isOn
			});
		};
		// A toggle failure shows the shared problem dialog under a fixed key string and publishes
		// no message.
		_killSwitchClient.OnInternetKillToggleFailed += async delegate
		{
			await _killSwitchDialogs.ShowToggleProblem("KillSwitchToggleFailed");
		};
	}

	private void SaveKillSwitchExplained()
	{
		// Hands the save task to Forget instead of awaiting it, because this method is used as a
		// void callback.
		_settingsStorage.SaveWasKillSwitchExplained().Forget();
	}

	/// <summary>
	/// Returns true only when all four conditions hold: the state is Connected, the change was done
	/// with intent, the kill switch reads as enabled through ValueOrDefault, and no explanation has
	/// been saved yet. Example: connected with intent, enabled and never explained gives true. Once
	/// the flag is saved, the same message gives false.
	/// </summary>
	private async Task<bool> ShouldExplainKillSwitch(VpnStateChanged message)
	{
		if (message.State == VpnState.Connected && message.IsDoneWithIntent)
		{
			if ((await _killSwitchClient.IsKillSwitchEnabledAsync()).ValueOrDefault)
			{
				if (await _settingsStorage.GetWasKillSwitchExplained())
				{
					return false;
				}
				return true;
			}
			return false;
		}
		return false;
	}
}
