/*
 * Declares one call that returns the application's version information.
 */
namespace Calvelix.Utilities.AppVersion;

public interface IAppVersionProvider
{
    IVersion GetVersionInfo();
}
