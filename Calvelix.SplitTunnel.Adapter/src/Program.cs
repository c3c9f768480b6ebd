/*
 * Command-line entry point that turns an enable or disable action into one call on a split-tunnel
 * service resolved from a dependency container. Main resolves the service, then reads the action
 * from the first argument. For enable, the next four arguments and an optional reverse flag are
 * validated into records passed straight to the service. Bad input throws ArgumentException, a
 * missing service or unmatched action returns -1, and success returns 0.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Calvelix.SplitTunnel.Models;

namespace Calvelix.SplitTunnel.Adapter;

internal sealed class Program
{
  public static int Main(string[] args)
  {
    var serviceProvider = RegisterServices();

    var splitTunnel = GetSplitTunnelingService(serviceProvider);

    // The service is resolved before any argument check, so a missing registration gives -1 even
    // when the arguments are bad.
    if (splitTunnel is null)
      return -1;

    var action = ValidateSplitTunnelActionArgument(args);

    switch (action)
    {
      case SplitTunnelAction.Enable:
        var enableSplitTunnelArgs = ValidateEnableSplitTunnelArguments(args);
        splitTunnel.EnableSplitTunneling(
          enableSplitTunnelArgs.IpAddresses.MainAdapterIpAddress,
          enableSplitTunnelArgs.IpAddresses.TunnelAdapterIpAddress,
          enableSplitTunnelArgs.IsReverse,
          enableSplitTunnelArgs.ApplicationsLists.SplitAppsApplicationInfo,
          enableSplitTunnelArgs.ApplicationsLists.WhitelistedAppsApplicationInfo);
        break;
      case SplitTunnelAction.Disable:
        splitTunnel.DisableSplitTunneling();
        break;
      // Enum.TryParse also accepts numeric strings, so an argument such as "7" parses to an
      // undefined value and lands here.
      default:
        return -1;
    }

    return 0;
  }

  private static ISplitTunnel? GetSplitTunnelingService(IServiceProvider serviceProvider) =>
    serviceProvider.GetService<ISplitTunnel>();

#pragma warning disable CA1861
  /// <summary>
  /// Transient registrations create a new instance per resolution; Main resolves ISplitTunnel only
  /// once.
  /// </summary>
  private static IServiceProvider RegisterServices() =>
    new ServiceCollection()
      .AddTransient<ISplitTunnelDriverMethods, SplitTunnelDriverMethods>()
      .AddTransient<ISplitTunnel, SplitTunnel>()
      .BuildServiceProvider();
#pragma warning restore CA1861

  private static SplitTunnelAction ValidateSplitTunnelActionArgument(string[] args)
  {
    if (args.Length < 1)
      throw new ArgumentException("No action argument passed. Expected values: disable/enable");

    // Matching ignores case, so "ENABLE" and "enable" both parse.
    if (!Enum.TryParse(typeof(SplitTunnelAction), args[0], true, out var res))
      throw new ArgumentException("Incorrect action argument passed. Expected values: disable/enable");

    return (SplitTunnelAction) res!;
  }

  private static EnableSplitTunnelArguments ValidateEnableSplitTunnelArguments(string[] args)
  {
    // The action takes index 0, so five entries hold the four enable values; a sixth is optional.
    if (args.Length < 5)
      throw new ArgumentException(
        $@"Not enough arguments passed. To enable split tunneling pass main ip and tunnel ip addresses, app path list to split, app path list to whitelist and optionally reversal flag: {string.Join(' ', args)}");

    var ipAddresses = ValidateIpAddresses(args[1], args[2]);

    var applicationsLists = ValidateAppsLists(args[3], args[4]);

    // Only a sixth value equal to "reverse" in any case sets the flag, e.g. "Reverse" gives true
    // and "rev" gives false.
    var reverseFilteringFlag = args.Length > 5 && args[5].Equals("reverse", StringComparison.OrdinalIgnoreCase);

    return new EnableSplitTunnelArguments(ipAddresses, applicationsLists, reverseFilteringFlag);
  }

  private static IpAddresses ValidateIpAddresses(string mainAdapterIpAddress, string tunnelAdapterIpAddress)
  {
    // The parse only validates; the original string, not the parsed address, is stored.
    if (!IPAddress.TryParse(mainAdapterIpAddress, out _))
      throw new ArgumentException($"Main adapter ip address not valid: {mainAdapterIpAddress}");

    if (!IPAddress.TryParse(tunnelAdapterIpAddress, out _))
      throw new ArgumentException($"Tunnel adapter ip address not valid: {tunnelAdapterIpAddress}");

    var mainAdapterIpAddressInfo = new AdapterIpAddress(mainAdapterIpAddress, "::");
    var tunnelAdapterIpAddressInfo = new AdapterIpAddress(tunnelAdapterIpAddress, "::");

    return new IpAddresses(mainAdapterIpAddressInfo, tunnelAdapterIpAddressInfo);
  }

  private static ApplicationsLists ValidateAppsLists(string splitAppsData, string whitelistedAppData)
  {
    // Empty segments are kept, so "a.exe;;b.exe" yields three entries including an empty path.
    var splitAppsList = splitAppsData.Split(';');
    if (!splitAppsList.Any())
      throw new ArgumentException("List of app paths to be split is empty");

    var whitelistedAppsList = whitelistedAppData.Split(';');
    if (!whitelistedAppsList.Any())
      throw new ArgumentException("List of app paths to be whitelisted is empty");

    // Select is deferred, so ApplicationInfo objects are created anew each time the service
    // enumerates the lists.
    var splitAppsApplicationInfo = splitAppsList.Select(s => new ApplicationInfo(s, ""));
    var whitelistedAppsApplicationInfo = whitelistedAppsList.Select(s => new ApplicationInfo(s, ""));

    return new ApplicationsLists(splitAppsApplicationInfo, whitelistedAppsApplicationInfo);
  }
}

internal enum SplitTunnelAction
{
  Enable,
  Disable
}
