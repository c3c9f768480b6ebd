/*
 * Declares only two events, OnLaunchRequested and OnRenewRequested, and no methods.
 */
namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IWscClient
    {
        event EventHandler OnLaunchRequested;
        event EventHandler OnRenewRequested;
    }
}
