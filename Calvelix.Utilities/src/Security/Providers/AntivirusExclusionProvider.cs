/*
 * Builds two avamsi.dll paths, for the x64 and ARM64X folders, under the Endpoint Protection SDK
 * folder of the application directory captured at construction. A new array is built on each call.
 */
using System.IO;
using Calvelix.Utilities.Security.Options;

namespace Calvelix.Utilities.Security.Providers;

public class AntivirusExclusionProvider : IExclusionProvider
{
	private readonly string _appDirectory;

	public AntivirusExclusionProvider(DependenciesOptions options)
	{
		_appDirectory = options.AppDirectory;
	}

	public string[] GetExclusions()
	{
		return new[]
		{
			Path.Combine(_appDirectory, "Endpoint Protection SDK", "amsi", "x64", "avamsi.dll"),
			Path.Combine(_appDirectory, "Endpoint Protection SDK", "amsi", "ARM64X", "avamsi.dll")
		};
	}
}
