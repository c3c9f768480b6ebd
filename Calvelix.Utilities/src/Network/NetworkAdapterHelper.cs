namespace Calvelix.Utilities.Network;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Adapters;
using NativeTypes;
using NetTools;

public class NetworkAdapterHelper : INetworkAdapterHelper
{
    /// <summary>
    /// GAA_FLAG_SKIP_ANYCAST | GAA_FLAG_SKIP_MULTICAST | GAA_FLAG_SKIP_DNS_SERVER.
    /// </summary>
    private const uint AdapterFlags = 0x2 | 0x4 | 0x8;

    /// <summary>
    /// Reads the adapters through iphlpapi (Windows only).
    /// </summary>
    public IList<AdapterMetadata> GetAdapterAddresses(AdapterFamily family)
    {
        uint size = 0;
        var result = NativeMethods.GetAdaptersAddresses((uint)family, AdapterFlags, IntPtr.Zero, IntPtr.Zero, ref size);
        if (result == AdapterRetrievalResult.NoData)
        {
            return new List<AdapterMetadata>();
        }

        if (result != AdapterRetrievalResult.BufferOverflow)
        {
            throw new InvalidOperationException($"GetAdaptersAddresses failed: {result}");
        }

        var buffer = Marshal.AllocHGlobal((int)size);
        try
        {
            result = NativeMethods.GetAdaptersAddresses((uint)family, AdapterFlags, IntPtr.Zero, buffer, ref size);
            if (result != AdapterRetrievalResult.Success)
            {
                throw new InvalidOperationException($"GetAdaptersAddresses failed: {result}");
            }

            var adapters = new List<AdapterMetadata>();
            for (var current = buffer; current != IntPtr.Zero;)
            {
                var native = Marshal.PtrToStructure<IpAdapterAddresses>(current);
                adapters.Add(new AdapterMetadata
                {
                    AdapterName = native.AdapterName,
                    FriendlyName = native.FriendlyName,
                    Description = native.Description,
                    Status = native.Status
                });
                current = native.Next;
            }

            return adapters;
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    /// <summary>
    /// Matches the friendly name (as shown in Windows) or the adapter's GUID name, ignoring case.
    /// </summary>
    public AdapterMetadata? GetNetworkInterface(string name)
    {
        return GetAdapterAddresses(AdapterFamily.Unspecified)
            .FirstOrDefault(a => string.Equals(a.FriendlyName, name, StringComparison.OrdinalIgnoreCase) ||
                                 string.Equals(a.AdapterName, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// An address is in use when a TCP listener or connection (and, with checkUdp, a UDP listener)
    /// is bound to it; with a port, only endpoints on that port count.
    /// </summary>
    public IPAddress? FindUnusedIpAddress(IPAddressRange addressToCheckRange, bool checkUdp, int port = 0)
    {
        var properties = IPGlobalProperties.GetIPGlobalProperties();
        var endpoints = properties.GetActiveTcpListeners()
            .Concat(properties.GetActiveTcpConnections().Select(c => c.LocalEndPoint));
        if (checkUdp)
        {
            endpoints = endpoints.Concat(properties.GetActiveUdpListeners());
        }

        var usedAddresses = endpoints
            .Where(e => port == 0 || e.Port == port)
            .Select(e => e.Address)
            .ToHashSet();

        return addressToCheckRange.FirstOrDefault(address => !usedAddresses.Contains(address));
    }
}
