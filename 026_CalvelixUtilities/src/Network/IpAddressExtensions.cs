using System.Net;
using static System.Linq.Enumerable;
using static System.StringSplitOptions;
using static Calvelix.Utilities.Constants.NetworkConstants;

namespace Calvelix.Utilities.Network
{
    public static class IpAddressExtensions
    {
        public static bool IsInRfc1918IpRange(this IPAddress? ipAddress)
        {
            if (ipAddress == null)
            {
                return false;
            }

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
