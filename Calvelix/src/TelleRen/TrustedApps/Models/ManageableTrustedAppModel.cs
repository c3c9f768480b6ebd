/*
 * A selectable app row that remembers whether it started selected, so that toggling IsSelected
 * reports whether the app was added or removed. Changes raise property-change notifications for
 * bindings.
 */
using Caliburn.Micro;

namespace TelleRen.TrustedApps.Models;

public class ManageableTrustedAppModel : PropertyChangedBase
{
	private readonly bool _isSelectedInitially;

	private bool _isSelected;

	public int? Id { get; }

	public string Name { get; }

	public string AppPath { get; }

	public string IconPath { get; }

	public bool IsSelected
	{
		get
		{
			return _isSelected;
		}
		set
		{
			Set(ref _isSelected, value, "IsSelected");
		}
	}

	public bool IsRemoved => _isSelectedInitially && !_isSelected;

	public bool IsAdded => !_isSelectedInitially && _isSelected;

	public ManageableTrustedAppModel(int? id, string name, string appPath, string? iconPath, bool isSelectedInitially = false)
	{
		Id = id;
		Name = name;
		AppPath = appPath;
		// A null icon path becomes an empty string.
		IconPath = iconPath ?? string.Empty;
		_isSelectedInitially = isSelectedInitially;
		_isSelected = isSelectedInitially;
	}
}
