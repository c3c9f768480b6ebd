using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Common
{
    /// <summary>
    /// Checks network availability at set points of a connection for analytics.
    /// </summary>
    public interface INetworkChecker
    {
        /// <summary>
        /// This method is used to inititalize the network interfaces that we want to check for availability.
        /// </summary>
        Task Initialize();

        /// <summary>
        /// This method is used to check the network availablity of certain network interfaces.
        /// Based on the <see cref="NetworkCheckStage"/> we will know what interface should be checked for availability.
        /// </summary>
        /// <param name="connectionId">A unique connection id for the results analytics event.</param>
        /// <param name="stage">The place od the VPN connection where we're checking the network presence.</param>
        /// <param name="cancellationToken">The cancellation token in case the VPN connection is cancelled in the middle of process.</param>
        Task CheckNetwork(Guid connectionId, NetworkCheckStage stage, CancellationToken cancellationToken);
    }
}
