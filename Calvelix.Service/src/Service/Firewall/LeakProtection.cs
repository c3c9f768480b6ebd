/*
 * Keeps VPN traffic from leaking outside the tunnel by combining firewall (WFP) rules from
 * IFirewallManager with one DHCP option 121 step: either route redirection through IRouteManager
 * or, when UseSharkDivertDhcp121Rules is set, an adapter-rebind command sent through MediatR.
 * Enabling first locates the up virtual adapter whose name contains "calvelix" and its IPv4
 * address, then runs each step under a pessimistic Polly timeout that logs and reports failures
 * instead of rethrowing them. Split-tunnel and content-blocker events replace the app and IP
 * exception arrays. When protection is on, those events rebuild it by disabling and then
 * re-enabling it with the last protocol and DHCP 121 whitelisted IP.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MediatR;
using NLog;
using Polly;
using Polly.Timeout;
using Calvelix.Messaging;
using Calvelix.Service.Application.Options;
using Calvelix.Service.Firewall.Features.SharkDivert.Commands;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Utilities.Windows.Analytics.Anonymization;

namespace Calvelix.Service.Firewall;

public interface ILeakProtection
{
	Task EnableCalvelixLeakProtection(VpnProtocol protocol, string whitelistedWfpIp = "0.0.0.0",
		string dhcp121WhitelistedIp = "");

	Task DisableCalvelixLeakProtection(bool isRestart = false);
}

public class LeakProtection : ILeakProtection, IHandle<AppSplitTunnelStatusChanged>, IHandle<IpSplitTunnelStatusChanged>, IHandle<WebContentBlockerNetworkChanged>
{
	private const string PriveLioAdapterNotFoundMessage = "Can't find Calvelix VPN adapter";
	private const string IpNotFoundMessage = "Can't find VPN adapter IP address";
	private const string WfpTimeoutMessage = "Failed to Enable DhcpOption121RoutesToVpnInterface leak protection due to timeout";
	private const string Dhcp121EnableTimeoutMessage = "Failed to Enable DhcpOption121RoutesToVpnInterface leak protection due to timeout";
	private const string Dhcp121DisableTimeoutMessage = "Failed to Disable DhcpOption121RoutesToVpnInterface leak protection due to timeout";
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
	private readonly IFirewallManager _firewallManager;
	private readonly IRouteManager _routeManager;
	private readonly INetworkInterfaceProvider _networkInterfaceProvider;
	private readonly IAnalyticsLogger _analyticsLogger;
	private readonly List<string> _appsToExcept;
	private readonly LeakProtectionOptions _leakProtectionOptions;
	private readonly IMediator _mediator;
	private readonly IUserDataRemover _userDataRemover;

	private VpnProtocol _lastUsedProtocol;
	private bool _isEnabled;
	private string _dhcp121WhitelistedIp;
	private int _adapterIndex;
	private CancellationTokenSource _cancellationTokenSource;
	private string[] _ipSplitTunnelingIpAddressesToExcept = Array.Empty<string>();
	private string[] _webContentBlockerIpAddressesToExcept = Array.Empty<string>();
	private string[] _whiteListedApps = Array.Empty<string>();
	private string[] _routedThroughVpnApps = Array.Empty<string>();
	
	public LeakProtection(IFirewallManager firewallManager, IEnumerable<string> appsToExcept,
		IEventAggregator eventAggregator, IRouteManager routeManager, INetworkInterfaceProvider networkInterfaceProvider,
		IAnalyticsLogger analyticsLogger, LeakProtectionOptions leakProtectionOptions, IMediator mediator, IUserDataRemover userDataRemover)
	{
		_firewallManager = firewallManager;
		_routeManager = routeManager;
		_networkInterfaceProvider = networkInterfaceProvider;
		_appsToExcept = appsToExcept.ToList();
		_analyticsLogger = analyticsLogger;
		_leakProtectionOptions = leakProtectionOptions;
		_mediator = mediator;
		_userDataRemover = userDataRemover;
		_cancellationTokenSource = new CancellationTokenSource();

		eventAggregator.Subscribe(this, true);
	}

	/// <summary>
	/// Builds a new array on every read, with split-tunnel IPs first and content-blocker IPs after
	/// them; for example, 2 split-tunnel IPs and 1 blocker IP give a 3-element array in that order,
	/// and duplicates are kept.
	/// </summary>
	private string[] IpsToExcept
	{
		get
		{
			ReadOnlySpan<string> first = _ipSplitTunnelingIpAddressesToExcept;
			ReadOnlySpan<string> second = _webContentBlockerIpAddressesToExcept;
			int idx = 0;
			var ips = new string[first.Length + second.Length];
			first.CopyTo(ips.AsSpan()[idx..]);
			idx += first.Length;
			second.CopyTo(ips.AsSpan()[idx..]);
			idx += second.Length;

			return ips;
		}
	}

	/// <summary>
	/// A reverse message replaces only _routedThroughVpnApps, and a normal one replaces only
	/// _whiteListedApps, so the other list keeps whatever it held before.
	/// </summary>
	public async Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
	{
		LogAppSplitTunnelStatusChanged(message);

		// When split tunneling turns off, both app lists are cleared and protection is rebuilt
		// once, without applying the message's app list.
		if (!message.IsOn)
		{
			_routedThroughVpnApps = Array.Empty<string>();
			_whiteListedApps = Array.Empty<string>();
			await RestartLeakProtections();
			return;
		}

		if (message.IsReverse)
		{
			_routedThroughVpnApps = message.BypassedApps;
		}
		else
		{
			_whiteListedApps = message.BypassedApps;
		}

		await RestartLeakProtections();
	}

	/// <summary>
	/// The array is stored as given; an empty array means IP split tunneling is off, which is also
	/// how the log line derives IsOn.
	/// </summary>
	public async Task HandleAsync(IpSplitTunnelStatusChanged message, CancellationToken cancellationToken)
	{
		LogIpSplitTunnelStatusChanged(message);
		_ipSplitTunnelingIpAddressesToExcept = message.BypassedIps;
		await RestartLeakProtections();
	}

	/// <summary>
	/// The blocker addresses are stored as strings because they feed both IpsToExcept and the
	/// separate DNS whitelist passed to the firewall.
	/// </summary>
	public async Task HandleAsync(WebContentBlockerNetworkChanged message, CancellationToken cancellationToken)
	{
		_webContentBlockerIpAddressesToExcept = message.IpAddressesToExcept.Select(a => a.ToString()).ToArray();
		await RestartLeakProtections();
	}

	/// <summary>
	/// The adapter and its IP are looked up outside the timeout wrapper, so a missing adapter or
	/// address throws ArgumentNullException to the caller before any rule is applied. The DHCP 121
	/// step always runs before the WFP step.
	/// </summary>
	public async Task EnableCalvelixLeakProtection(VpnProtocol protocol, string whitelistedWfpIp = "0.0.0.0",
		string dhcp121WhitelistedIp = "")
	{
		_dhcp121WhitelistedIp = dhcp121WhitelistedIp;

		var networkInterface = GetCalvelixAdapter();
		var vpnIp = GetNetworkInterfaceIpAddress(networkInterface);

		if (ShouldUseSharkDivertLeakProtection())
		{
			await EnableSharkDivertDhcp121Protection(whitelistedWfpIp, vpnIp, _whiteListedApps);
		}
		else
		{
			await ExecuteMethodWithTimeout(() => RedirectDhcpOption121RoutesToVpnInterface(_dhcp121WhitelistedIp),
				Dhcp121EnableTimeoutMessage, "Vpn_LeakProtection_Dhcp121LeakProtectionTimeoutFailed");
		}

		await ExecuteMethodWithTimeout(() => EnableWfpLeakProtection(protocol, whitelistedWfpIp), Dhcp121EnableTimeoutMessage,
			"Vpn_LeakProtection_WfpLeakProtectionTimeoutFailed");
	}

	/// <summary>
	/// The token is cancelled first so that an in-flight WFP enable can stop before the firewall
	/// rules are removed. With isRestart true, _dhcp121WhitelistedIp is kept so
	/// RestartLeakProtections can apply it again.
	/// </summary>
	public async Task DisableCalvelixLeakProtection(bool isRestart = false)
	{
		await _cancellationTokenSource.CancelAsync();
		_firewallManager.DisableCalvelixLeakProtection();

		if (ShouldUseSharkDivertLeakProtection())
		{
			await _mediator.Send(new DisableVpnAdapterRebindCommand());
		}

		await ExecuteMethodWithTimeout(DeleteDhcpOption121RoutesToVpnInterface, Dhcp121DisableTimeoutMessage,
			"Vpn_LeakProtection_DisableDhcp121LeakProtectionTimeoutFailed");
		_adapterIndex = 0;
		_isEnabled = false;
		if (!isRestart)
		{
			_dhcp121WhitelistedIp = string.Empty;
		}
	}

	private void LogAppSplitTunnelStatusChanged(AppSplitTunnelStatusChanged a)
	{
		_logger.Info($"App Splittunnel status changed. IsOn: {a.IsOn}. Is reverse: {a.IsReverse}. Apps: {GetAppsWithoutUserData(a.BypassedApps)}");
	}

	private static void LogIpSplitTunnelStatusChanged(IpSplitTunnelStatusChanged a)
	{
		_logger.Info($"Ip Splittunnel status changed. IsOn: {a.BypassedIps.Length != 0}. Ips: {string.Join(';', a.BypassedIps)}");
	}

	/// <summary>
	/// Joins the paths with ';' and passes them to the user-data remover; if that throws, only file
	/// names are kept, so "C:\Apps\tool.exe" is logged as "tool.exe".
	/// </summary>
	private string GetAppsWithoutUserData(string[] a)
	{
		try
		{
			return _userDataRemover.RemoveUserData(string.Join(';', a));
		}
		catch (Exception)
		{
			return string.Join(';', a.Select(r => r.Split('\\').Last()));
		}
	}

	private bool ShouldUseSharkDivertLeakProtection()
	{
		return _leakProtectionOptions.UseSharkDivertDhcp121Rules;
	}

	/// <summary>
	/// The VPN adapter IP, the split-tunnel whitelisted apps and the single WFP whitelisted IP all
	/// go into one rebind command, which runs under the enable timeout.
	/// </summary>
	private async Task EnableSharkDivertDhcp121Protection(string whitelistedWfpIp, IPAddress vpnNetworkInterfaceIpAddress, string[] whiteListedApps)
	{
		var enableVpnAdapterRebindCommand = new EnableVpnAdapterRebindCommand()
		{
			VpnAdapterIp = vpnNetworkInterfaceIpAddress,
			WhitelistedApps = whiteListedApps,
			WhitelistedIps = new[] { whitelistedWfpIp }
		};
		await ExecuteMethodWithTimeout(() => _mediator.Send(enableVpnAdapterRebindCommand), Dhcp121EnableTimeoutMessage,
			"Vpn_LeakProtection_Dhcp121LeakProtectionTimeoutFailed");
	}

	private async Task DeleteDhcpOption121RoutesToVpnInterface()
	{
		await _routeManager.RemoveDhcpOption121Routes();
	}

	/// <summary>
	/// The previous token source is cancelled and then replaced, so the firewall call gets a fresh
	/// token that a later Disable can cancel. The constructor-supplied apps come before the
	/// split-tunnel apps. _isEnabled becomes true only after the firewall call returns; on
	/// cancellation or error it stays as it was, so later events will not restart protection.
	/// </summary>
	private async Task EnableWfpLeakProtection(VpnProtocol protocol, string whitelistedIp)
	{
		try
		{
			await _cancellationTokenSource.CancelAsync();
			_cancellationTokenSource = new CancellationTokenSource();

			_logger.Info("Enabling Wfp leak protection");
			_lastUsedProtocol = protocol;

			var whitelistedApps = new List<string>();
			whitelistedApps.AddRange(_appsToExcept);
			whitelistedApps.AddRange(_whiteListedApps);

			_logger.Info($"Whitelisted apps: {GetAppsWithoutUserData(whitelistedApps.ToArray())}");
			_logger.Info($"Routed via VPN apps: {GetAppsWithoutUserData(_routedThroughVpnApps)}");
			_logger.Info($"Whitelisted ips: {string.Join(';', IpsToExcept)}");
			_logger.Info($"Whitelisted DNS ips: {string.Join(';', _webContentBlockerIpAddressesToExcept)}");
			await _firewallManager.EnableCalvelixLeakProtection((int)protocol, whitelistedIp,
				whitelistedApps.ToArray(),
				IpsToExcept, _routedThroughVpnApps, _webContentBlockerIpAddressesToExcept, _cancellationTokenSource.Token);
			_isEnabled = true;
			_logger.Info("Wfp leak protection enabled");
		}
		catch (OperationCanceledException e)
		{
			_logger.Warn(e, "Enable Wfp leak protection terminated");
		}
		catch (Exception e)
		{
			_logger.Error(e, "Failed to Enable Wfp leak protection");
			_analyticsLogger.Event("Vpn_LeakProtection_WfpLeakProtectionFailed", new Dictionary<string, string>
			{
				["ErrorMessage"] = e.Message
			});
		}
	}

	/// <summary>
	/// Every exception, including a missing adapter or an unparsable exception IP, is caught here
	/// and reported to analytics, so the surrounding timeout wrapper only sees timeouts.
	/// </summary>
	private async Task RedirectDhcpOption121RoutesToVpnInterface(string dhcp121WhitelistedIp)
	{
		_logger.Info("Redirecting DHCP option 121 routes to VPN interface");
		try
		{
			var calvelixAdapter = GetCalvelixAdapter();
			// The IPv4 interface index is kept for route redirection;
			// DisableCalvelixLeakProtection resets it to 0.
			_adapterIndex = calvelixAdapter.GetIPProperties().GetIPv4Properties().Index;
			var selectedIp = GetNetworkInterfaceIpAddress(calvelixAdapter);

			var dhcp121IpsToExcept = PrepareDhcp121IpToExcept(dhcp121WhitelistedIp);
			await _routeManager.RedirectDhcpOption121RoutesToVpnInterface(selectedIp, dhcp121IpsToExcept, _adapterIndex);
			_logger.Info("DHCP option 121 routes redirected to VPN interface");
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Failed to redirect DHCP option 121 routes to VPN interface");
			_analyticsLogger.Event("Vpn_LeakProtection_LeakProtectionRedirectFailed", new Dictionary<string, string>
			{
				["ErrorMessage"] = ex.Message
			});
		}
	}

	/// <summary>
	/// IPAddress.Parse throws on any invalid exception IP, and the caller's catch handles that. The
	/// single whitelisted IP is added only if TryParse succeeds; an empty or malformed value is
	/// silently skipped.
	/// </summary>
	private List<IPAddress> PrepareDhcp121IpToExcept(string dhcp121WhitelistedIp)
	{
		var dhcp121IpsToExcept = IpsToExcept.Select(IPAddress.Parse).ToList();
		if (IPAddress.TryParse(dhcp121WhitelistedIp, out var ipAddr))
		{
			dhcp121IpsToExcept.Add(ipAddr);
		}

		return dhcp121IpsToExcept;
	}

	private async Task RestartLeakProtections()
	{
		if (!_isEnabled)
		{
			return;
		}

		await DisableCalvelixLeakProtection(true);
		await EnableCalvelixLeakProtection(_lastUsedProtocol, dhcp121WhitelistedIp: _dhcp121WhitelistedIp);
	}

	/// <summary>
	/// Picks the first interface that is virtual, operationally up and has "calvelix" in its name,
	/// compared case-insensitively. If none matches, it throws ArgumentNullException instead of
	/// returning null.
	/// </summary>
	private NetworkInterface GetCalvelixAdapter()
	{
		var networkInterfaces = _networkInterfaceProvider.GetAllNetworkInterfaces();

		var calvelixAdapter = networkInterfaces.FirstOrDefault(a => a.IsVirtual()
		                                                             && a.OperationalStatus == OperationalStatus.Up
		                                                             && a.Name.ToLower(CultureInfo.InvariantCulture)
			                                                             .Contains("calvelix"));
		if (calvelixAdapter == null)
		{
			throw new ArgumentNullException("activeAdapter", PriveLioAdapterNotFoundMessage);
		}

		return calvelixAdapter;
	}

	/// <summary>
	/// Takes the first unicast IPv4 address that is not loopback; IPv6 addresses are ignored. If
	/// there is none, it throws ArgumentNullException.
	/// </summary>
	private static IPAddress GetNetworkInterfaceIpAddress(NetworkInterface adapter)
	{
		IPAddress address = adapter.GetIPProperties().UnicastAddresses
			.FirstOrDefault(q => q.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(q.Address))?.Address;

		if (address == null)
		{
			throw new ArgumentNullException(nameof(adapter), IpNotFoundMessage);
		}

		return address;
	}

	/// <summary>
	/// A new pessimistic policy is built on each call from the configured timeout. In pessimistic
	/// mode the caller returns when the time runs out even if the action ignores cancellation, but
	/// the action itself keeps running. Any exception, including the timeout rejection, is logged
	/// and sent as the given analytics event and never rethrown.
	/// </summary>
	private async Task ExecuteMethodWithTimeout(Func<Task> action, string errorMessage, string analyticsEventName)
	{
		try
		{
			var timeoutPolicy = CreateTimeoutPolicy(_leakProtectionOptions.LeakProtectionEnableTimeout);
			await timeoutPolicy.ExecuteAsync(action);
		}
		catch (Exception e)
		{
			_logger.Error(e, errorMessage);
			_analyticsLogger.Event(analyticsEventName, new Dictionary<string, string>
			{
				["ErrorMessage"] = e.Message
			});
		}
	}

	private static AsyncTimeoutPolicy CreateTimeoutPolicy(TimeSpan leakProtectionEnableTimeout)
	{
		return Policy.TimeoutAsync(leakProtectionEnableTimeout, TimeoutStrategy.Pessimistic);
	}
}
