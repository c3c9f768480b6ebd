/*
 * Drives the on/off switch for web protection. IsNetProtectionOn has three states: null while the
 * status is unknown or a start is pending, otherwise true or false. Turning the switch on calls
 * the client's Start. Turning it off only snaps the switch back on and opens the pause dialog. The
 * real state then arrives through the change and failure events or the status read on screen open.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using TelleRen.NetProtection.Managers;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.NetProtection.ViewModels;

public class NetProtectionToggleViewModel : AppScreen, IHandle<NetProtectionChanged>, IHandle<NetProtectionStartFailed>, IHandle<NetProtectionInitializationFailed>
{
	private readonly INetProtectionClient _netProtectionClient;

	private readonly ILegacyNetProtectionDialogManager _dialogManager;

	/// <summary>
	/// Null means unknown or pending; the view can show it as neither on nor off.
	/// </summary>
	private bool? _isNetProtectionOn = null;

	private bool _isNetProtectionPaused = false;

	public bool? IsNetProtectionOn
	{
		get
		{
			return _isNetProtectionOn;
		}
		private set
		{
			Set(ref _isNetProtectionOn, value);
		}
	}

	public bool IsNetProtectionPaused
	{
		get
		{
			return _isNetProtectionPaused;
		}
		private set
		{
			Set(ref _isNetProtectionPaused, value);
		}
	}

	public NetProtectionToggleViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, INetProtectionClient netProtectionClient, ILegacyNetProtectionDialogManager dialogManager)
		: base(eventAggregator, analyticsController)
	{
		_netProtectionClient = netProtectionClient;
		_dialogManager = dialogManager;
	}

	public Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
	{
		UpdateNetProtectionStatus(message.Status);
		return Task.CompletedTask;
	}

	public Task HandleAsync(NetProtectionInitializationFailed message, CancellationToken cancellationToken)
	{
		UpdateNetProtectionStatus(NetProtectionStatus.Off);
		return Task.CompletedTask;
	}

	public Task HandleAsync(NetProtectionStartFailed message, CancellationToken cancellationToken)
	{
		// Only the on flag is cleared; the paused flag keeps its last value.
		IsNetProtectionOn = false;
		return Task.CompletedTask;
	}

	private async Task SetNetProtection(bool isEnabled)
	{
		// No client call is made when the switch already shows the requested state.
		if (IsNetProtectionOn != isEnabled)
		{
			// The flag stays null after Start or Stop returns, because the awaited result is not
			// read here; a later event sets the final value.
			IsNetProtectionOn = null;
			if (isEnabled)
			{
				await _netProtectionClient.Start();
			}
			else
			{
				await _netProtectionClient.Stop();
			}
		}
	}

	public async Task ToggleNetProtection(bool newStatus)
	{
		if (IsNetProtectionOn == newStatus)
		{
			return;
		}
		if (!newStatus)
		{
			// The bound switch has already moved to off, so forcing it back on keeps it matching
			// the real state while the dialog is open.
			ResetToggleTo(isOn: true);
			await _dialogManager.LegacyShowPauseNetProtection();
		}
		else
		{
			await SetNetProtection(isEnabled: true);
		}
	}

	internal override async Task ScreenOpened()
	{
		Result<NetProtectionStatus> status = await _netProtectionClient.GetStatus();
		// A failed read leaves both flags unchanged.
		if (status.IsSuccess)
		{
			UpdateNetProtectionStatus(status.Value);
		}
	}

	private void ResetToggleTo(bool isOn)
	{
		// Going through null makes Set see two real changes, so the view is notified even when
		// isOn equals the current value.
		IsNetProtectionOn = null;
		IsNetProtectionOn = isOn;
	}

	/// <summary>
	/// Example: On gives (true, false), Paused gives (false, true), and Off gives (false, false)
	/// for the on and paused flags.
	/// </summary>
	private void UpdateNetProtectionStatus(NetProtectionStatus status)
	{
		IsNetProtectionOn = status == NetProtectionStatus.On;
		IsNetProtectionPaused = status == NetProtectionStatus.Paused;
	}
}
