/*
 * Holds the apps in a trusted-apps management list, keyed by application path so that each path
 * appears once. Each batch change rebuilds a snapshot sorted by name. Enumeration, filtering and
 * the added or removed queries all read that snapshot, not the dictionary. The added and removed
 * results come from each model's current selection compared with its initial selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelleRen.TrustedApps.Models;

namespace TelleRen.TrustedApps.Collections;

public class TrustedAppsManageCollection : IEnumerable<ManageableTrustedAppModel>, IEnumerable
{
	private readonly IDictionary<string, ManageableTrustedAppModel> _trustedApps;

	private IReadOnlyCollection<ManageableTrustedAppModel> _orderedTrustedApps;

	public TrustedAppsManageCollection()
	{
		_trustedApps = new Dictionary<string, ManageableTrustedAppModel>();
		_orderedTrustedApps = Array.Empty<ManageableTrustedAppModel>();
	}

	public IEnumerator<ManageableTrustedAppModel> GetEnumerator()
	{
		return _orderedTrustedApps.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public ManageableTrustedAppModel[] GetFiltered(string appName)
	{
		// A null or empty filter returns every app. Otherwise it keeps names that contain the
		// filter, ignoring case under the current culture.
		IEnumerable<ManageableTrustedAppModel> source = ((!string.IsNullOrEmpty(appName)) ? _orderedTrustedApps.Where((ManageableTrustedAppModel a) => a.Name.Contains(appName, StringComparison.CurrentCultureIgnoreCase)) : _orderedTrustedApps);
		return source.ToArray();
	}

	public void AddOrUpdateRange(IEnumerable<ManageableTrustedAppModel> trustedApps)
	{
		foreach (ManageableTrustedAppModel trustedApp in trustedApps)
		{
			// A later entry with the same path replaces the earlier one, including its selection
			// state.
			_trustedApps[trustedApp.AppPath] = trustedApp;
		}
		_orderedTrustedApps = _trustedApps.Values.OrderBy((ManageableTrustedAppModel a) => a.Name).ToArray();
	}

	public void AddOrSelectRange(IEnumerable<ManageableTrustedAppModel> trustedApps)
	{
		foreach (ManageableTrustedAppModel trustedApp in trustedApps)
		{
			string appPath = trustedApp.AppPath;
			// For a path already present, the stored model is only marked selected and the
			// incoming one is dropped. This keeps the stored model's initial state and any earlier
			// edits.
			if (_trustedApps.TryGetValue(appPath, out var value))
			{
				value.IsSelected = true;
			}
			else
			{
				_trustedApps[appPath] = trustedApp;
			}
		}
		_orderedTrustedApps = _trustedApps.Values.OrderBy((ManageableTrustedAppModel a) => a.Name).ToArray();
	}

	public ManageableTrustedAppModel[] GetAddedApps()
	{
		return _orderedTrustedApps.Where((ManageableTrustedAppModel a) => a.IsAdded).ToArray();
	}

	public ManageableTrustedAppModel[] GetRemovedApps()
	{
		return _orderedTrustedApps.Where((ManageableTrustedAppModel a) => a.IsRemoved).ToArray();
	}
}
