using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Protocols
{
    /// <summary>
    /// This interface has been introduced for decorators to be able to work.
    /// Decorator pattern is supposed to be used on the same object to extend its functionality.
    /// </summary>
    public interface IVpnProtocolStrategy : IAsyncDisposable
    {
        /// <summary>
        /// The protocol this strategy, or the one it decorates, serves.
        /// </summary>
        VpnProtocol Protocol { get; }

        /// <summary>
        /// Supplies the callbacks the strategy reports through.
        /// </summary>
        void WithCallbacks(ProtocolCallbacks callbacks);

        Task Initialize();

        Task Connect();

        Task Reconnect();

        Task Disconnect();
    }
}
