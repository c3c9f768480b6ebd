/*
 * Enables or disables protection statistics refreshing, asynchronously.
 */
namespace TelleRen.ProtectionStatistics.Managers;

public interface IProtectionStatisticsRefreshManager
{
    Task Enable();
    Task Disable();
}
