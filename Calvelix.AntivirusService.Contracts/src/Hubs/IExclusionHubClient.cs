/*
 * Client callback for quick scan paths; being void, it returns nothing directly.
 */
namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IExclusionHubClient
    {
        void GetQuickScanPaths();
    }
}
