/*
 * Checks raw inputs for the divert driver and converts them into typed argument objects, throwing
 * ArgumentException on the first address that fails to parse. For split-tunnel arguments, the app
 * path arrays are joined with a semicolon and split again into ApplicationInfo entries with an
 * empty second field. For VPN adapter rebind arguments, the whitelisted IP strings are also
 * checked, and each is accepted only as a four-byte IPv4 address.
 */
using System.Net;
using Calvelix.Service.Features.Bypasser.Splitting;
using Calvelix.Service.Firewall.Features.SharkDivert;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.Service.Features.Bypasser.Validators;

internal static class SharkDivertParametersValidator
{
    private const char PathDelimiter = ';';
    private const string SplitAppsErrorMessage = "List of app paths to be split is empty";
    private const string WhitelistedAppsErrorMessage = "List of app paths to be whitelisted is empty";

    internal static EnableSplitTunnelArguments ValidateEnableSplitTunnelArguments(string tunnelIpAddress,
        string mainIpAddress,
        string[] splitAppsList, 
        string[] whitelistedAppsList, 
        bool isReverse)
    {
        var mainAdapterIp = ValidateIpAddress(tunnelIpAddress);
        var tunnelAdapterIp = ValidateIpAddress(mainIpAddress);
        // Joining and then splitting on the delimiter means a path that itself contains a
        // semicolon becomes several entries; for example, ["a.exe", "b;c.exe"] yields three.
        var splitAppsString = string.Join(PathDelimiter, splitAppsList);
        var whitelistedAppsString = string.Join(PathDelimiter, whitelistedAppsList);
        
        var appsLists = ValidateAppsLists(splitAppsString, whitelistedAppsString);
        
        return new EnableSplitTunnelArguments(mainAdapterIp, tunnelAdapterIp, appsLists, isReverse);
    }

    internal static EnableVpnAdapterRebindArguments ValidateEnableVpnAdapterRebindArguments(IPAddress tunnelAdapterAddress,
        string[] whitelistedAppsInfo,
        string[] whitelistedIpAddresses)
    {
        var tunnelIpAddress = ValidateIpAddress(tunnelAdapterAddress.ToString());
        // Select is deferred, so the ApplicationInfo objects are created each time the result is
        // enumerated, not here.
        var whitelistedAppsList = whitelistedAppsInfo.Select(x => new ApplicationInfo(x, ""));

        var whitelistedSharkDivertIpAddresses = new List<SharkDivertIpAddress>();
        foreach (var ip in whitelistedIpAddresses)
        {
            // Stops at the first bad entry, so a list with any invalid address returns nothing.
            if (!IPAddress.TryParse(ip, out var ipAddr))
            {
                throw new ArgumentException("Invalid IP address: " + ip);
            }

            var bytesArray = ipAddr.GetAddressBytes();
            if (bytesArray.Length != 4)
            {
                throw new ArgumentException("IP address is not IPv4: " + ip);
            }
            
            whitelistedSharkDivertIpAddresses.Add(new SharkDivertIpAddress(bytesArray));
        }

        return new EnableVpnAdapterRebindArguments
        {
            TunnelAdapterIpAddress = tunnelIpAddress,
            WhitelistedAppsInfo = whitelistedAppsList,
            WhitelistedIpAddresses = whitelistedSharkDivertIpAddresses
        };
    }

    private static AdapterIpAddress ValidateIpAddress(string ipAddress)
    {
        if (string.IsNullOrEmpty(ipAddress) || !IPAddress.TryParse(ipAddress, out _))
        {
            throw new ArgumentException("Main adapter ip address not valid: " + ipAddress);
        }

        // The second constructor argument is left null; only the string form of the address is
        // carried.
        return new AdapterIpAddress(ipAddress, null);
    }

    private static ApplicationsLists ValidateAppsLists(string splitAppsString,
        string whitelistedAppsString)
    {
        var splitAppsPaths = splitAppsString.Split(PathDelimiter);
        if (!splitAppsPaths.Any())
        {
            throw new ArgumentException(SplitAppsErrorMessage);
        }

        var whitelistedAppPaths = whitelistedAppsString.Split(PathDelimiter);
        if (!whitelistedAppPaths.Any())
        {
            throw new ArgumentException(WhitelistedAppsErrorMessage);
        }

        // Both lists are passed into the record as deferred projections, not materialized
        // collections.
        var splitAppsApplicationsInfo = splitAppsPaths.Select(path => new ApplicationInfo(path, ""));
        var whitelistedAppsApplicationsInfo = whitelistedAppPaths.Select(path => new ApplicationInfo(path, ""));
        
        return new ApplicationsLists(splitAppsApplicationsInfo, whitelistedAppsApplicationsInfo);
    }
}
