/*
 * An immutable record for a trusted app. The three-argument constructor reuses the application
 * path as the icon path.
 */
namespace TelleRen.TrustedApps.Models;

public class TrustedAppModel
{
	public int Id { get; }

	public string Name { get; }

	public string AppPath { get; }

	public string? IconPath { get; }

	public TrustedAppModel(int id, string name, string appPath)
		: this(id, name, appPath, appPath)
	{
	}

	public TrustedAppModel(int id, string name, string appPath, string? iconPath)
	{
		Id = id;
		Name = name;
		AppPath = appPath;
		IconPath = iconPath;
	}
}
