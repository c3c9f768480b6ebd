using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Calvelix.Utilities.Network;

namespace Calvelix.Utilities
{
    public class NetworkAvailabilityChecker : INetworkAvailabilityChecker
    {
        private static bool _externalCheckResult;
        private bool _isServerReachable = true;

        /// <summary>
        /// The adapter scan runs on every call. The DNS fallback runs only until it first succeeds;
        /// that true sits in a static field shared by all instances, and later calls skip the
        /// lookup.
        /// </summary>
        /// <summary>
        /// Any adapter speed counts.
        /// </summary>
        public bool IsAvailable() => IsAvailable(0L);

        /// <summary>
        /// Runs the check off the caller's thread, since the DNS fallback can block.
        /// </summary>
        public Task<bool> IsAvailableAsync() => Task.Run(IsAvailable);

        /// <summary>
        /// The type of the first adapter that is up and counts as a connection; Null when none is
        /// Ethernet or Wi-Fi.
        /// </summary>
        public NetworkTypeValue GetConnectedNetworkType()
        {
            try
            {
                foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (netInterface.OperationalStatus != OperationalStatus.Up ||
                        netInterface.Description.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase) ||
                        netInterface.Name.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    switch (netInterface.NetworkInterfaceType)
                    {
                        case NetworkInterfaceType.Ethernet:
                        case NetworkInterfaceType.GigabitEthernet:
                        case NetworkInterfaceType.FastEthernetT:
                        case NetworkInterfaceType.FastEthernetFx:
                        case NetworkInterfaceType.Ethernet3Megabit:
                            return NetworkTypeValue.Ethernet;
                        case NetworkInterfaceType.Wireless80211:
                            return NetworkTypeValue.WiFi;
                    }
                }
            }
            catch (NetworkInformationException)
            {
            }

            return NetworkTypeValue.Null;
        }

        public bool IsAvailable(long minimumSpeed)
        {
            var localCheckResult = IsAvailableLocal(minimumSpeed);

            if (localCheckResult)
            {
                return true;
            }

            if (_externalCheckResult)
            {
                return true;
            }

            _externalCheckResult = IsAvailableExternal();

            return _externalCheckResult;
        }

        /// <summary>
        /// Sets internal state to new server reachability state, for future reconnect state check.
        /// </summary>
        /// <param name="isAvailable"></param>
        /// <returns>
        /// Returns whether or not this was a reconnect
        /// </returns>
        public bool IsReconnect(bool isAvailable)
        {
            // Returns true only for the first available call after an unavailable one. The field
            // starts true, so an initial success is not a reconnect.
            if (!isAvailable)
            {
                _isServerReachable = false;
                return false;
            }

            if (_isServerReachable)
            {
                return false;
            }

            _isServerReachable = true;
            return true;
        }

        private static bool IsAvailableLocal(long minimumSpeed)
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }

                var interfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (var netInterface in interfaces)
                {
                    // Adapters count only if they are up, not loopback, tunnel, PPP or virtual, at
                    // least minimumSpeed bits per second, and free of the virtual-adapter marker
                    // in name and description.
                    if (netInterface.OperationalStatus == OperationalStatus.Up &&
                        netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                        netInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                        netInterface.NetworkInterfaceType != NetworkInterfaceType.Ppp &&
                        (int)netInterface.NetworkInterfaceType != (int)Network.NativeTypes.IfType.Virtual &&
                        netInterface.Speed >= minimumSpeed &&
                        !netInterface.Description.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase) &&
                        !netInterface.Name.Contains(Constants.VirtualAdapterMarker, StringComparison.OrdinalIgnoreCase))
                    {
                        // An adapter matching the OpenVPN TAP description is passed over and the
                        // scan continues.
                        if (netInterface.Description.Equals(Constants.OpenVpnTapAdapter, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        return true;
                    }
                }

                return false;
            }
            catch (NetworkInformationException)
            {
                // If adapter data cannot be read, the network counts as available.
                return true;
            }
        }

        private static bool IsAvailableExternal()
        {
            try
            {
                // Any resolved entry counts. Only SocketException means unavailable; other
                // exceptions propagate.
                Dns.GetHostEntry(Constants.IpGoogleHostname);
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }
    }
}
