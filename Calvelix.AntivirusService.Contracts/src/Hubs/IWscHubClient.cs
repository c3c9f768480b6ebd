/*
 * Client callbacks for launch and renew, matching the server's Launch and Renew.
 */
namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IWscHubClient
    {
        void OnLaunch();
        void OnRenew();
    }
}
