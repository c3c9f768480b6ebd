using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Routing;
using NetTools;
using NLog;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.Firewall;

/// <summary>
///     Provides functionalities for managing network routes on the operating system.
/// </summary>
public class RouteManager : IRouteManager
{
    private const string RouteNotFoundMessage = "Can't find the default route.";

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IProcessStarter _processStarter;
    /// <summary>
    /// Set at the start of each redirect call and read by RemoveDhcpOption121Routes; reset to 0
    /// once those routes are deleted.
    /// </summary>
    private int _adapterIndex;

    /// <summary>
    /// Holds every route matched by the last redirect call. If that call is cancelled partway, the
    /// list still includes matched routes that were never re-added.
    /// </summary>
    private List<Route> _suspiciousRoutes = [];

    /// <summary>
    ///     Initializes a new instance of the <see cref="RouteManager" /> class.
    /// </summary>
    /// <param name="processStarter">
    ///     The process starter used to start system processes for managing routes.
    /// </param>
    public RouteManager(IProcessStarter processStarter)
    {
        _processStarter = processStarter;
    }

    /// <summary>
    ///     Implement a caught Windows implementation of DHCP Option 121, this goes against RFC 3442, but it is what it is.
    /// </summary>
    /// <remarks>
    ///     New route: 10.22.0.0 255.255.255.255 -> 192.168.88.1 ->
    ///     After adding anything, we must remove it from RouteManager, so we don't duplicate actions
    /// </remarks>
    public async Task RedirectDhcpOption121RoutesToVpnInterface(IPAddress vpnIpAddress, IEnumerable<IPAddress> ipsToExclude, int adapterIndex, CancellationToken token = default)
    {
        _adapterIndex = adapterIndex;
        var routes = await GetRoutes();

        var defaultRoute = GetDefaultRoute(routes);
        if (defaultRoute == null)
        {
            throw new RouteCreationException(RouteNotFoundMessage);
        }

        var defaultRouteRange = IPAddressRange.Parse($"{defaultRoute.Destination}/{defaultRoute.NetMask}");

        token.ThrowIfCancellationRequested();
        _suspiciousRoutes = routes.Where(a => IsSuspiciousRoute(a, defaultRoute, defaultRouteRange, vpnIpAddress, ipsToExclude)).ToList();

        if (_suspiciousRoutes.Any())
        {
            _logger.Warn($"Found {_suspiciousRoutes.Count} suspicious routes.");
        }

        foreach (var route in _suspiciousRoutes)
        {
            token.ThrowIfCancellationRequested();
            // Each route is deleted and re-added in sequence, one process call at a time.
            await AddDuplicateRouteDirectedToVpnNetworkInterface(route, adapterIndex);
        }
    }

    /// <summary>
    ///     Retrieves the current network routes from the operating system.
    /// </summary>
    /// <returns>
    ///     A <see cref="List{Route}" /> containing the parsed network routes.
    /// </returns>
    public async Task<List<Route>> GetRoutes()
    {
        var output = await GetIpv4RoutesFromOperationSystem();
        return ParseRoutes(output);
    }

    /// <summary>
    ///     Removes the previously added DHCP Option 121 routes from the routing table.
    /// </summary>
    public async Task RemoveDhcpOption121Routes()
    {
        foreach (var route in _suspiciousRoutes)
        {
            // Deletion uses only the destination and the stored index, not the mask that was used
            // when the route was added.
            await DeleteRoutes(route.Destination, _adapterIndex);
        }

        // Clearing state makes a second call delete nothing until another redirect fills the list.
        _suspiciousRoutes = new List<Route>();
        _adapterIndex = 0;
    }

    private async Task AddDuplicateRouteDirectedToVpnNetworkInterface(Route route, int adapterIndex)
    {
        var routeDeleteCommand = $"delete {route.Destination} mask {route.NetMask} IF {adapterIndex}";
        var routeAddCommand = $"add {route.Destination} mask {route.NetMask} 0.0.0.0 IF {adapterIndex}";

        await ModifyRoutingTable(routeDeleteCommand);
        await ModifyRoutingTable(routeAddCommand);
    }

    private async Task DeleteRoutes(IPAddress ipAddress, int adapterIndex)
    {
        var routeDeleteCommand = $"delete {ipAddress.ToString()} IF {adapterIndex}";
        await ModifyRoutingTable(routeDeleteCommand);
    }

    private async Task ModifyRoutingTable(string command)
    {
        var processStartInfo = new ProcessStartInfo
        {
            FileName = "route",
            Arguments = command,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
        };

        await _processStarter.TryStartAsync(processStartInfo);
    }

    private static Route? GetDefaultRoute(IEnumerable<Route> routes)
    {
        return routes.FirstOrDefault(p => p.Destination.Equals(IPAddress.Parse("0.0.0.0")) && p.NetMask.Equals(IPAddress.Parse("0.0.0.0")) && p.Gateway != null);
    }

    /// <summary>
    /// A route matches when it has a parsed gateway, is not equal to the default route, is not
    /// already on the VPN interface, falls in the default range and is not excluded. Record
    /// equality means a field-for-field copy of the default route is skipped as well.
    /// </summary>
    private static bool IsSuspiciousRoute(Route route, Route defaultRoute, IPAddressRange? defaultRouteRange, IPAddress? vpnIpAddress, IEnumerable<IPAddress> ipsToExclude)
    {
        return route.Gateway != null
               && route != defaultRoute
               && !Equals(route.NetworkInterface, vpnIpAddress)
               && defaultRouteRange?.Contains(route.Destination) == true
               && NonAreExcluded(ipsToExclude, route.Destination);
    }

    private static bool NonAreExcluded(IEnumerable<IPAddress> ipsToExclude, IPAddress routeDestination)
    {
        // With an empty exclusion list, All returns true, so no destination is excluded.
        return ipsToExclude.All(p => !p.Equals(routeDestination));
    }

    private Task<string> GetIpv4RoutesFromOperationSystem()
    {
        var startInfo = new ProcessStartInfo
        {
            FileName = "route",
            Arguments = "print -4", // Get IPv4 routing table
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
        };

        return _processStarter.StartAndGetOutputAsync(startInfo)!;
    }

    private static List<Route> ParseRoutes(string output)
    {
        return output
            .Split([Environment.NewLine], StringSplitOptions.RemoveEmptyEntries)
            .Select(p => RouteRegexExtension.GetRouteRegex().Match(p))
            .Where(q => q.Success)
            .Select(ConvertMatchToRoute)
            .ToList();
    }

    private static Route ConvertMatchToRoute(Match match)
    {
        var destination = IPAddress.Parse(match.Groups["Destination"].Value);
        var netmask = IPAddress.Parse(match.Groups["Netmask"].Value);
        // The gateway column can hold a non-address word such as On-link; it then becomes null, so
        // IsSuspiciousRoute rejects that route.
        var gateway = IPAddress.TryParse(match.Groups["Gateway"].Value, out var parsedGateway) ? parsedGateway : null;
        var @interface = IPAddress.Parse(match.Groups["Interface"].Value);
        var metric = int.Parse(match.Groups["Metric"].Value, CultureInfo.InvariantCulture);

        return new Route(destination, netmask, gateway, @interface, metric);
    }
}
