using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.TrustedApps.Collections;
using TelleRen.TrustedApps.Models;
using Calvelix.AntivirusService.Contracts.TrustedApps.Models;
using Calvelix.Domain;
using Calvelix.Infrastructure.Antivirus.Clients;

namespace TelleRen.TrustedApps.ViewModels;

/// <summary>
/// Lists the recently used apps with the trusted ones ticked; Save sends the ticked and unticked
/// changes to the service and asks the hosting dialog to close.
/// </summary>
public class TrustedAppsManageViewModel : PropertyChangedBase
{
	private readonly ITrustedAppClient _trustedAppClient;
	private readonly IRecentlyUsedAppsProvider _recentlyUsedAppsProvider;
	private readonly IWebcamProtectionAnalytics _webcamProtectionAnalytics;
	/// <summary>
	/// Load builds a new collection and swaps it in whole, so Apps never reads a half-filled list.
	/// </summary>
	private TrustedAppsManageCollection _collection = new TrustedAppsManageCollection();
	private string _searchText = string.Empty;

	public TrustedAppsManageViewModel(ITrustedAppClient trustedAppClient, IRecentlyUsedAppsProvider recentlyUsedAppsProvider,
		IWebcamProtectionAnalytics webcamProtectionAnalytics)
	{
		_trustedAppClient = trustedAppClient;
		_recentlyUsedAppsProvider = recentlyUsedAppsProvider;
		_webcamProtectionAnalytics = webcamProtectionAnalytics;
	}

	/// <summary>
	/// Raised by both Save and Cancel. Nothing happens when no handler is attached.
	/// </summary>
	public event Action CloseRequested;

	/// <summary>
	/// Filtered afresh with the current search text on every read.
	/// </summary>
	public ManageableTrustedAppModel[] Apps => _collection.GetFiltered(_searchText);

	public string SearchText
	{
		get => _searchText;
		set
		{
			Set(ref _searchText, value);
			NotifyOfPropertyChange(nameof(Apps));
		}
	}

	public async Task Load()
	{
		var collection = new TrustedAppsManageCollection();
		// Recently used apps go in first, unticked and with no id. Trusted apps are added after
		// them, so AddOrUpdate applies the trusted data last.
		collection.AddOrUpdateRange(_recentlyUsedAppsProvider.GetUserApps()
			.Select(a => new ManageableTrustedAppModel(null, a.ApplicationName, a.ApplicationPath, null)));
		var trustedApps = await _trustedAppClient.GetTrustedApps();
		// If trusted apps cannot be fetched, only recently used apps show and none are ticked.
		if (trustedApps.IsSuccess)
		{
			collection.AddOrUpdateRange(trustedApps.Value
				.Select(a => new ManageableTrustedAppModel(a.Id, a.Name, a.AppPath, a.IconPath, isSelectedInitially: true)));
		}

		_collection = collection;
		NotifyOfPropertyChange(nameof(Apps));
	}

	public async Task Save()
	{
		var added = _collection.GetAddedApps();
		var removed = _collection.GetRemovedApps();
		if (added.Any())
		{
			_webcamProtectionAnalytics.UserAddedTrustedApps(added.Length);
			await _trustedAppClient.AddTrustedApps(added
				.Select(a => new TrustedApp { AppPath = a.AppPath, Name = a.Name, IconPath = a.IconPath })
				.ToArray());
		}

		if (removed.Any())
		{
			_webcamProtectionAnalytics.UserRemovedTrustedApps(removed.Length);
			// Apps with no id are left out of the request, while the analytics count above
			// includes them.
			await _trustedAppClient.RemoveTrustedApps(removed.Where(a => a.Id.HasValue).Select(a => a.Id.Value).ToArray());
		}

		// If either call throws, the close request is never raised.
		CloseRequested?.Invoke();
	}

	public void Cancel()
	{
		CloseRequested?.Invoke();
	}
}
