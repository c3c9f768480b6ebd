/*
 * Shows web protection's status as On, Off or Paused text, and opens the web protection settings
 * screen on request. Status arrives in two ways: ScreenOpened queries the client once, and
 * HandleAsync reacts to NetProtectionChanged events. Both go through SetStatusTranslation, which
 * picks one of three translations fetched once in the constructor. StatusTranslation is written
 * through Set, so the view is notified when the text changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Settings.ViewModels;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.NetProtection.ViewModels;

public class NetProtectionSettingsButtonViewModel : AppScreen, IHandle<NetProtectionChanged>
{
	private readonly INetProtectionClient _netProtectionClient;

	private readonly ITranslation _onTranslation;

	private readonly ITranslation _offTranslation;

	private readonly ITranslation _pausedTranslation;

	private readonly IAppNavigator _appNavigator;

	/// <summary>
	/// Stays null until the screen opens or a status event arrives.
	/// </summary>
	private ITranslation _statusTranslation = null;

	public ITranslation StatusTranslation
	{
		get
		{
			return _statusTranslation;
		}
		set
		{
			Set(ref _statusTranslation, value);
		}
	}

	public NetProtectionSettingsButtonViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, INetProtectionClient netProtectionClient, IAppNavigator appNavigator)
		: base(eventAggregator, analyticsController)
	{
		_netProtectionClient = netProtectionClient;
		_appNavigator = appNavigator;
		_onTranslation = GetTranslation("On", Array.Empty<object>());
		_offTranslation = GetTranslation("Off", Array.Empty<object>());
		_pausedTranslation = GetTranslation("Paused", Array.Empty<object>());
	}

	public Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
	{
		SetStatusTranslation(message.Status);
		return Task.CompletedTask;
	}

	public async Task OpenNetProtectionSettings()
	{
		await _appNavigator.OpenScreen<NetProtectionSettingsViewModel>();
	}

	internal override async Task ScreenOpened()
	{
		// A failed status query falls back to Off, so the button shows Off rather than staying
		// null.
		SetStatusTranslation(Calvelix.Utilities.ResultExtensions.GetValueOrDefault<NetProtectionStatus>(await _netProtectionClient.GetStatus(), NetProtectionStatus.Off));
	}

	private void SetStatusTranslation(NetProtectionStatus status)
	{
		switch (status)
		{
		case NetProtectionStatus.On:
			StatusTranslation = _onTranslation;
			break;
		case NetProtectionStatus.Off:
			StatusTranslation = _offTranslation;
			break;
		case NetProtectionStatus.Paused:
			StatusTranslation = _pausedTranslation;
			break;
		default:
			// Any status other than the three listed also shows Off.
			StatusTranslation = _offTranslation;
			break;
		}
	}
}
