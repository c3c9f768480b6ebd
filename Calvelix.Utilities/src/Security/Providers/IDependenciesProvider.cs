/*
 * Declares listing dependencies as strings, optionally skipping exclusions, which default to null.
 */
namespace Calvelix.Utilities.Security.Providers;

public interface IDependenciesProvider
{
    string[] GetDependencies(string[] exclusions = null);
}
