/*
 * Converts address text into the integers NativeAdapterAddress holds, giving 0 when the text is
 * null or does not parse.
 */
using System;
using System.Net;

internal static class IpAddressParser
{
    internal static uint ParseIpv4(string ip)
    {
        if (IPAddress.TryParse(ip, out var value))
        {
            return BitConverter.ToUInt32(value.GetAddressBytes(), 0);
        }

        return 0u;
    }

    internal static ulong ParseIpv6(string ip)
    {
        if (IPAddress.TryParse(ip, out var value))
        {
            return BitConverter.ToUInt64(value.GetAddressBytes(), 0);
        }

        return 0uL;
    }
}
