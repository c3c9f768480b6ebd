/*
 * Checks strings and addresses for dotted IPv4 form and for the private ranges 10/8, 172.16/12 and
 * 192.168/16.
 */
using System.Net;
using static System.Linq.Enumerable;
using static System.StringSplitOptions;
using static Calvelix.Utilities.Constants.NetworkConstants;

namespace Calvelix.Utilities.Network
{
    public static class IpAddressExtensions
    {
        /// <summary>
        /// True for a dotted IPv4 address of four parts, such as "192.168.0.1"; short forms that
        /// IPAddress.Parse also reads ("10.1") and IPv6 addresses give false.
        /// </summary>
        public static bool IsValidIPv4(this string? value) =>
            !string.IsNullOrWhiteSpace(value)
            && value.Split('.').Length == 4
            && IPAddress.TryParse(value, out var address)
            && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork;

        public static bool IsInRfc1918IpRange(this IPAddress? ipAddress)
        {
            // Null and non-IPv4 addresses, such as IPv6 ones, give false.
            if (ipAddress == null || ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return false;
            }

            // An IPv4 address formats as four dotted decimal numbers, so this yields four octets.
            var octets = ipAddress.ToString().Split(new [] { Period }, RemoveEmptyEntries).Select(int.Parse).ToArray();
            var firstOctet = octets[0];

            if (firstOctet != 10 && 
                !(firstOctet == 192 && octets[1] == 168) && 
                !(firstOctet == 172 && octets[1] >= 16 && octets[1] <= 31))
            {
                return false;
            }

            return true;
        }
    }
}
