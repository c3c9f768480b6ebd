/*
 * A screen listing the user's trusted apps. The list is loaded from the trusted-app client at
 * initialization and then kept current by TrustedAppsChanged events. The view binds to the
 * observable collection. Each change to the collection is followed by a notification for
 * NoTrustedApps, because that property is computed from the collection and would not refresh on
 * its own. Removing an app only sends a request to the client, and the row disappears when the
 * resulting change event arrives. The footer's secondary button opens the manage dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.TrustedApps.Models;
using Calvelix.Application;
using Calvelix.AntivirusService.Contracts.TrustedApps.Events;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Antivirus.TrustedApps;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.TrustedApps.ViewModels;

public class TrustedAppsViewModel : AppScreen, IHandle<TrustedAppsChanged>, IWithHeader, IWithFooter
{
	private readonly ILegacyDialogManager _dialogManager;
	private readonly ITrustedAppClient _trustedAppClient;
	private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;

	public EmptyTrustedAppListViewModel EmptyTrustedAppListViewModel { get; }

	public bool NoTrustedApps => !TrustedApps.Any();

	public ObservableCollection<TrustedAppModel> TrustedApps { get; }

	public NavigationScreenFooterModel FooterModel { get; }

	public NavigationScreenHeaderModel HeaderModel { get; }

	public TrustedAppsViewModel(
		IEventAggregator eventAggregator,
		IAnalyticsController analyticsController,
		ITrustedAppClient trustedAppClient,
		ILegacyDialogManager dialogManager,
		IWebcamProtectionAnalytics webcamProtectionAnalytics,
		EmptyTrustedAppListViewModel emptyTrustedAppListViewModel)
		: base(eventAggregator, analyticsController)
	{
		_trustedAppClient = trustedAppClient;
		_dialogManager = dialogManager;
		_webcamProtectionAnalytics = webcamProtectionAnalytics;
		EmptyTrustedAppListViewModel = emptyTrustedAppListViewModel;
		TrustedApps = new ObservableCollection<TrustedAppModel>();
		// The button handler awaits the dialog, so the action finishes when the dialog's task
		// does.
		FooterModel = new NavigationScreenFooterModel
		{
			SecondaryAction = (GetTranslation("Antivirus_TrustedApps_ManageAppsButton"), async () => { await ManageTrustedApps(); })
		};
		HeaderModel = new NavigationScreenHeaderModel
		{
			HeaderText = GetTranslation("Antivirus_TrustedApps_TrustedAppsHeader")
		};
	}

	/// <summary>
	/// The mapped list is applied through OnSuccess, so the collection is replaced only on the
	/// result's success path.
	/// </summary>
	internal override async Task InitializeAsync()
	{
		(await _trustedAppClient.GetTrustedApps()).OnSuccess(a => SetTrustedApps(a.Select(MapToUiModel)));
	}

	private void SetTrustedApps(IEnumerable<TrustedAppModel> trustedApps)
	{
		// Clearing first makes a reload replace the list rather than append to it.
		TrustedApps.Clear();
		trustedApps.ForEach(TrustedApps.Add);
		NotifyOfPropertyChange(nameof(NoTrustedApps));
	}

	public Task HandleAsync(TrustedAppsChanged message, CancellationToken cancellationToken)
	{
		// Additions are applied before removals, so an app listed in both ends up removed.
		AddTrustedApps(message.AddedTrustedApps.Select(MapToUiModel));
		RemoveTrustedApps(message.RemoveTrustedApps.Select((Calvelix.AntivirusService.Contracts.TrustedApps.Models.TrustedApp a) => a.Id).ToArray());
		return Task.CompletedTask;
	}

	private void AddTrustedApps(IEnumerable<TrustedAppModel> trustedApps)
	{
		trustedApps.ForEach(TrustedApps.Add);
		NotifyOfPropertyChange(nameof(NoTrustedApps));
	}

	private void RemoveTrustedApps(int[] trustedAppIds)
	{
		// Matches are copied to an array before removal, because removing items while enumerating
		// the live collection would throw. Every row with a matching Id is removed.
		TrustedAppModel[] array = TrustedApps.Where((TrustedAppModel a) => trustedAppIds.Contains(a.Id)).ToArray();
		foreach (TrustedAppModel item in array)
		{
			TrustedApps.Remove(item);
		}
		NotifyOfPropertyChange(nameof(NoTrustedApps));
	}

	public async Task Remove(TrustedAppModel trustedApp)
	{
		// Analytics records a count of one before the removal request is sent. This method never
		// edits TrustedApps.
		_webcamProtectionAnalytics.UserRemovedTrustedApps(1);
		await _trustedAppClient.RemoveTrustedApp(trustedApp.Id);
	}

	public Task ManageTrustedApps()
	{
		return _dialogManager.Show<TrustedAppsManageDialogViewModel>();
	}

	/// <summary>
	/// The four-argument constructor is used so that a missing icon stays null instead of falling
	/// back to the app path.
	/// </summary>
	private static TrustedAppModel MapToUiModel(Calvelix.AntivirusService.Contracts.TrustedApps.Models.TrustedApp trustedApp)
	{
		return new TrustedAppModel(trustedApp.Id, trustedApp.Name, trustedApp.AppPath, trustedApp.IconPath);
	}
}
