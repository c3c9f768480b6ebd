using System;
using Calvelix.Domain.Network.Events;

namespace Calvelix.Domain.Network
{
    /// <summary>
    /// Notifies when network is changed
    /// </summary>
    public interface INetworkObserver
    {
        /// <summary>
        /// Triggers when the network is changed.
        /// </summary>
        event Action<NetworkChanged> NetworkChanged;

        /// <summary>
        /// Gets an indication whether network connection is available.
        /// </summary>
        bool IsNetworkAvailable { get; }

        /// <summary>
        /// Gets the local IP address.
        /// </summary>
        string LocalIp { get; }

        /// <summary>
        /// Initialize the Observer
        /// </summary>
        void Initialize();
    }
}
