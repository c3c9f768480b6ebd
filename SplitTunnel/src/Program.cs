/*
 * Command-line entry point: the first argument picks Enable or Disable, case-insensitively, and
 * the service is resolved from a small DI container. Enable needs four more arguments (main IP,
 * VPN IP, split paths and whitelisted paths) plus an optional sixth "reverse"; these are validated
 * into a TunnelRequest whose parts go to EnableSplitTunneling. Returns 0 on success and -1 when
 * the service is not resolved or the action is neither; bad arguments and driver failures surface
 * as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Calvelix.SplitTunnel;
using Calvelix.SplitTunnel.Adapter;
using Calvelix.SplitTunnel.Models;
#nullable disable

internal sealed class Program
{
    private const string ReverseArgument = "reverse";

    public static int Main(string[] args)
    {
        ISplitTunnel service = GetSplitTunnel(GetServiceProvider());
        if (service == null)
        {
            return -1;
        }

        SplitTunnelAction splitTunnelAction = GetAction(args);
        switch (splitTunnelAction)
        {
            case SplitTunnelAction.Enable:
            {
                TunnelRequest splitTunnelArguments = GetArgs(args);
                service.EnableSplitTunneling(splitTunnelArguments.Addresses.Main, splitTunnelArguments.Addresses.Vpn, splitTunnelArguments.IsReverse, splitTunnelArguments.Applications.SplitApps, splitTunnelArguments.Applications.WhitelistedApps);
                break;
            }
            case SplitTunnelAction.Disable:
                service.DisableSplitTunneling();
                break;
            default:
                return -1;
        }

        return 0;
    }

    private static ISplitTunnel GetSplitTunnel(IServiceProvider serviceProvider)
    {
        return serviceProvider.GetService<ISplitTunnel>();
    }

    private static IServiceProvider GetServiceProvider()
    {
        // Both registrations are transient, and SplitTunnel receives SplitTunnelDriverMethods
        // through its constructor.
        return new ServiceCollection().AddTransient<ISplitTunnelDriverMethods, SplitTunnelDriverMethods>()
            .AddTransient<ISplitTunnel, Calvelix.SplitTunnel.SplitTunnel>().BuildServiceProvider();
    }

    private static SplitTunnelAction GetAction(string[] args)
    {
        if (args.Length < 1)
        {
            throw new ArgumentException("No split tunnel action was provided");
        }

        if (!Enum.TryParse(typeof(SplitTunnelAction), args[0], ignoreCase: true, out var value))
        {
            throw new ArgumentException("Invalid split tunnel action");
        }

        return (SplitTunnelAction)value;
    }

    private static TunnelRequest GetArgs(string[] args)
    {
        if (args.Length < 5)
        {
            throw new ArgumentException("ss" + string.Join(' ', args));
        }

        AdapterIpAddressPair addressesOrDefault = GetAddressesOrDefault(args[1], args[2]);
        ApplicationListPair validOrDefaultApplications = GetValidOrDefaultApplications(args[3], args[4]);
        // A missing sixth value, or any value other than "reverse" in any letter case, means a
        // normal request; arguments after the sixth are ignored.
        bool flag = args.Length > 5 && args[5].Equals(ReverseArgument, StringComparison.OrdinalIgnoreCase);
        return new TunnelRequest(addressesOrDefault, validOrDefaultApplications, flag);
    }

    private static AdapterIpAddressPair GetAddressesOrDefault(string mainIp, string vpnIp)
    {
        // Only checks that the text parses: the original string, which may be IPv4 or IPv6, is
        // stored in the Ipv4 slot with an empty Ipv6, and the empty Ipv6 later converts to 0.
        if (!IPAddress.TryParse(mainIp, out var _))
        {
            throw new ArgumentException("Invalid main IP Address: " + mainIp);
        }

        if (!IPAddress.TryParse(vpnIp, out var _))
        {
            throw new ArgumentException("Invalid VPN IP address" + vpnIp);
        }

        AdapterIpAddress arg = new AdapterIpAddress(mainIp, "");
        return new AdapterIpAddressPair(arg, new AdapterIpAddress(vpnIp, ""));
    }

    private static ApplicationListPair GetValidOrDefaultApplications(string splitAppPaths, string whitelistedAppPaths)
    {
        string[] splitPaths = splitAppPaths.Split(';');
        if (!splitPaths.Any())
        {
            throw new ArgumentException("No application paths provided to split");
        }

        string[] whitelistedPaths = whitelistedAppPaths.Split(';');
        if (!whitelistedPaths.Any())
        {
            throw new ArgumentException("No application paths provided to whitelist");
        }

        // These queries are deferred, so the ApplicationInfo objects are built only when
        // EnableSplit enumerates them. Every segment, including an empty one from a trailing
        // semicolon, becomes an entry with empty arguments.
        IEnumerable<ApplicationInfo> splitApps = from s in splitPaths
            select new ApplicationInfo(s);
        IEnumerable<ApplicationInfo> whitelistedApps = from s in whitelistedPaths
            select new ApplicationInfo(s);
        return new ApplicationListPair(splitApps, whitelistedApps);
    }
}
