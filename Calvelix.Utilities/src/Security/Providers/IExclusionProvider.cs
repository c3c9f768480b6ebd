/*
 * A source of exclusion paths, returned as a string array.
 */
namespace Calvelix.Utilities.Security.Providers;

public interface IExclusionProvider
{
	string[] GetExclusions();
}
