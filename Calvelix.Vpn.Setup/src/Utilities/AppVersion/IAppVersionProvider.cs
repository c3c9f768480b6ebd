/*
 * Declares a single accessor that returns a System.Version.
 */
namespace Calvelix.Utilities.AppVersion;

public interface IAppVersionProvider
{
    Version GetVersion();
}
