/*
 * Decides whether the machine has network access. It first checks the operating system's interface
 * list and, if no interface qualifies, resolves a public host name through DNS. A successful
 * lookup is kept in a static flag, so later calls skip the lookup.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Dns = System.Net.Dns;

namespace Calvelix.Utilities
{
    public class Network
    {
        private static bool _isOfflineNetworkListenerWorking;

        /// <summary>
        /// Once the flag is true it is never reassigned, because the short-circuit skips the
        /// assignment. If no interface qualifies and the lookup fails, the flag stays false and the
        /// next call repeats the DNS query.
        /// </summary>
        public static bool IsNetworkAvailable(long minimumSpeed) =>
            IsStatusAvailable(minimumSpeed) ||
                (_isOfflineNetworkListenerWorking ||
                 (_isOfflineNetworkListenerWorking = IsCloudflareWorking()));

        private static bool IsStatusAvailable(long minimumSpeed)
        {
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }

                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var ni in interfaces)
                {
                    // Speed is in bits per second, so a minimumSpeed of 0 accepts any adapter that
                    // is up and is not one of the excluded types or names.
                    if (ni.OperationalStatus == OperationalStatus.Up &&
                        ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                        ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                        ni.NetworkInterfaceType != NetworkInterfaceType.Ppp &&
                        ni.Speed >= minimumSpeed &&
                        !ni.Description.Contains("Virtual", StringComparison.OrdinalIgnoreCase) &&
                        !ni.Name.Contains("Virtual", StringComparison.OrdinalIgnoreCase) &&
                        //"Local Area Connection*" is used in many devices to indicate that adapter is virtual or tunneling
                        !ni.Description.Equals("Local Area Connection*", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (NetworkInformationException)
            {
                // When interface details cannot be read, the network is treated as available
                // rather than unavailable.
                return true;
            }
        }

        //Checking DNS resolve availability to confirm internet availability despite the real or fake network status reported by Windows
        private static bool IsCloudflareWorking()
        {
            try
            {
                // Any answer counts as success. Only a SocketException counts as failure; other
                // exceptions propagate to the caller.
                Dns.GetHostEntry("one.one.one.one");
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
