/*
 * Returns the system drive model name as a string.
 */
namespace Calvelix.Infrastructure.System.Providers;

public interface ISystemDriveInfoProvider
{
    string GetSystemDriveModel();
}
