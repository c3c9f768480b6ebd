/*
 * Applies and removes the service's packet filtering by calling native firewall routines through
 * NativeMethods. The constructor registers seven named layer identities and the service path with
 * the native side, so that happens before any other method can run on an instance. Public
 * operations pass arrays with explicit counts and hand a shared logging callback to the native
 * functions that take one. IsErrorCode decides which return codes count as failures, and failures
 * are logged or thrown as FirewallException. Disabling the local network can also block those IPv4
 * addresses of active adapters that fall outside RFC 1918 ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities;
using Calvelix.Utilities.Firewall;
using Calvelix.Utilities.Logging;
using Calvelix.Utilities.Network;

namespace Calvelix.Service.Firewall
{
	public class FirewallManager : IFirewallManager
	{
		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Kept in a static readonly field so that one delegate instance stays reachable for the
		/// process lifetime while native code holds it as a log callback; each message goes to the
		/// class logger at Info.
		/// </summary>
		private static readonly NativeMethods.Logger _loggerDelegate = (log) => _logger.Info(log);

		public FirewallManager(FirewallLayerInfo firewallIdentity, FirewallLayerInfo localNetworkIdentity,
			FirewallLayerInfo maliciousLocalNetworkIdentity,
			FirewallLayerInfo dnsLeakIdentity, FirewallLayerInfo interfaceLeakIdentity,
			FirewallLayerInfo staticFirewallIdentity, FirewallLayerInfo staticKillSwitchIdentity, string servicePath)
		{
			Initialize(firewallIdentity, localNetworkIdentity, maliciousLocalNetworkIdentity, dnsLeakIdentity,
				interfaceLeakIdentity, staticFirewallIdentity,
				staticKillSwitchIdentity, servicePath);
		}

		public async Task EnableCalvelixLeakProtection(int protocol, string host, string[] appToExcept, string[] bypassedIps, string[] reverseSplitTunnel, string[] whitelistedDnsIps, CancellationToken cancellationToken)
		{
			int returnCode;
			var tryCount = 0;
			// Makes up to 10 attempts with a 100 ms pause between them, so a persistent failure
			// adds about 900 ms of delay. Cancellation is checked before each attempt and also
			// cuts the pause short with an OperationCanceledException.
			do
			{
				cancellationToken.ThrowIfCancellationRequested();

				if (tryCount > 0)
				{
					await Task.Delay(100, cancellationToken);
				}

				_logger.Info($"Applying leak protection for Calvelix Vpn. Try: {tryCount + 1}");
				returnCode = NativeMethods.EnableCalvelixLeakProtection(protocol, host, appToExcept, appToExcept.Length, bypassedIps, bypassedIps.Length, reverseSplitTunnel, reverseSplitTunnel.Length, whitelistedDnsIps, whitelistedDnsIps.Length, _loggerDelegate);
				tryCount++;
			} while (returnCode != 0 && tryCount < 10);

			// Any non-zero code, including 901 and 902, triggers a retry, but after the last try
			// only codes other than those are reported. A failure is only logged here, never
			// thrown.
			if (IsErrorCode(returnCode))
			{
				_logger.Error($"Failed to enable Calvelix leak protection. ErrorCode: {returnCode}");
			}
		}

		public void DisableCalvelixLeakProtection()
		{
			var returnCode = NativeMethods.DisableCalvelixLeakProtection();

			if (IsErrorCode(returnCode))
			{
				_logger.Error($"Failed to disable Calvelix leak protection. ErrorCode: {returnCode}");
			}
		}

		public bool IsLocalNetworkEnabled() => NativeMethods.IsLocalNetworkEnabled();

		public void DisableLocalNetwork(bool isLanVisible, bool shouldTurnMaliciousNetworkAutoDetection)
		{
			var attempt = 0;
			int returnCode = 0;

			// When isLanVisible is true, the native call is skipped, returnCode stays 0 and the
			// loop ends after one pass. Otherwise the call repeats up to 5 times back to back,
			// with no delay, until it returns 0.
			do
			{
				if (!isLanVisible)
				{
					returnCode = NativeMethods.DisableLocalNetwork(_loggerDelegate);
				}

				++attempt;
			} while (returnCode != 0 && attempt < 5);

			// Runs whether or not the local-network call failed, and before that failure is
			// thrown. If this call throws, its exception surfaces instead of the local-network
			// error.
			if (shouldTurnMaliciousNetworkAutoDetection)
			{
				DisableMaliciousLocalNetwork();
			}

			if (!IsErrorCode(returnCode))
			{
				return;
			}
			
			_logger.Error($"Error code: {returnCode}");
			throw GetExceptionByNativeCode(returnCode);
		}

		public void EnableLocalNetwork()
		{
			var returnCode = NativeMethods.EnableLocalNetwork();

			// Attempted before the local-network result is checked, so a local-network failure
			// doesn't skip it. If it throws, the local-network code is never reported.
			EnableMaliciousLocalNetwork();

			if (!IsErrorCode(returnCode))
			{
				return;
			}

			_logger.Error($"Error occured while enabling local network. Error code: {returnCode}");
			throw GetExceptionByNativeCode(returnCode);
		}

		public bool IsInternetDisabled() => NativeMethods.IsInternetDisabled();

		public void DisableInternet(int protocol, List<string> appToExcept, List<string> bypassedIps)
		{
			_logger.Info($"Applying Kill Switch ({protocol})");

			// The lists are copied to arrays and their counts are passed alongside, because the
			// native function takes explicit lengths.
			var returnCode = NativeMethods.DisableInternet(protocol, appToExcept.ToArray(), appToExcept.Count, bypassedIps.ToArray(), bypassedIps.Count, _loggerDelegate);

			_logger.Info($"Response code from firewall: {returnCode}");

			if (!IsErrorCode(returnCode))
			{
				return;
			}

			_logger.Info("Failed to disable internet without VPN. Error code: " + returnCode);
			throw GetExceptionByNativeCode(returnCode);
		}

		public void EnableInternet()
		{
			_logger.Info("Removing Kill Switch");

			var returnCode = NativeMethods.EnableInternet();

			// Only 0 counts as success here, so 901 and 902, which IsErrorCode accepts, are
			// thrown.
			if (returnCode == 0)
			{
				return;
			}

			_logger.Info($"Error occured while enabling internet. Error code: {returnCode}");
			throw GetExceptionByNativeCode(returnCode);
		}

		public void UpdateBypassedIpsOnKillSwitch(string[] ips)
		{
			_logger.Info("Updating Killswitch with bypassed ips");

			var returnCode = NativeMethods.UpdateBypassedIpsOnKillSwitch(ips, ips.Length, _loggerDelegate);

			_logger.Info($"Response code from firewall: {returnCode}");

			if (!IsErrorCode(returnCode))
			{
				return;
			}

			_logger.Info("Failed to update Killswitch with bypassed ips. Error code: " + returnCode);
			throw GetExceptionByNativeCode(returnCode);
		}

		private static void DisableMaliciousLocalNetwork()
		{
			int returnCode = 0;
			var attempt = 0;

			do
			{
				// Interfaces are re-read on every attempt, so an adapter that goes down between
				// tries drops out of the list.
				var (gateways, masks) = GetNonRfc1918NetworkInterfaceRanges(AddressFamily.InterNetwork);

				// If no address is left after the RFC 1918 filter, the method returns without
				// calling native code or throwing.
				if (!gateways.Any() || !masks.Any())
				{
					return;
				}

				_logger.Info($"Disabling local network. Try: {attempt + 1}");

				// The first arrays carry each kept interface address and its mask, paired by
				// index; the second set is passed empty with a count of 0.
				returnCode =
					NativeMethods.DisableMaliciousLocalNetwork(_loggerDelegate, gateways, masks,
						gateways.Length, Array.Empty<string>(), Array.Empty<int>(), 0);

				++attempt;
			} while (returnCode != 0 && attempt < 5);

			if (!IsErrorCode(returnCode))
			{
				return;
			}
			
			_logger.Error($"Error code: {returnCode}");
			throw GetExceptionByNativeCode(returnCode);
		}

		private static void EnableMaliciousLocalNetwork()
		{
			var returnCode = NativeMethods.EnableMaliciousLocalNetwork();

			if (!IsErrorCode(returnCode))
			{
				return;
			}

			_logger.Error($"Error occured while enabling local network. Error code: {returnCode}");
			throw GetExceptionByNativeCode(returnCode);
		}

		private static FirewallException GetExceptionByNativeCode(int code)
		{
			// The message repeats the code, and the inner Win32Exception supplies the system's
			// text for that code.
			return new FirewallException($"Firewall crashed. Code: {code}", new Win32Exception(code));
		}

		private static void Initialize(FirewallLayerInfo firewallIdentity, FirewallLayerInfo localNetworkIdentity,
			FirewallLayerInfo maliciousLocalNetworkIdentity, FirewallLayerInfo dnsLeakIdentity,
			FirewallLayerInfo interfaceLeakIdentity, FirewallLayerInfo staticFirewallIdentity,
			FirewallLayerInfo staticKillSwitchIdentity, string servicePath)
		{
			// Each Guid is copied into a local because a property can't be passed by ref.
			var firewallGuid = firewallIdentity.Guid;
			var staticKillSwitchGuid = staticKillSwitchIdentity.Guid;
			var localNetworkGuid = localNetworkIdentity.Guid;
			var maliciousLocalNetworkGuid = maliciousLocalNetworkIdentity.Guid;
			var dnsLeakGuid = dnsLeakIdentity.Guid;
			var interfaceLeakGuid = interfaceLeakIdentity.Guid;
			var staticFirewallGuid = staticFirewallIdentity.Guid;

			NativeMethods.Initialize(
				ref firewallGuid, firewallIdentity.Name, firewallIdentity.Description,
				ref localNetworkGuid, localNetworkIdentity.Name, localNetworkIdentity.Description,
				ref maliciousLocalNetworkGuid, maliciousLocalNetworkIdentity.Name,
				maliciousLocalNetworkIdentity.Description,
				ref dnsLeakGuid, dnsLeakIdentity.Name, dnsLeakIdentity.Description,
				ref interfaceLeakGuid, interfaceLeakIdentity.Name, interfaceLeakIdentity.Description,
				ref staticFirewallGuid, staticFirewallIdentity.Name, staticFirewallIdentity.Description,
				ref staticKillSwitchGuid, staticKillSwitchIdentity.Name, staticKillSwitchIdentity.Description,
				servicePath);
		}

		/// <summary>
		/// Example: 0, 901 and 902 return false and callers treat them as success; 5 or -1 returns
		/// true and is thrown or logged as an error.
		/// </summary>
		private static bool IsErrorCode(int returnCode)
		{
			switch (returnCode)
			{
				case 0:
				case 901:
				case 902:
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Returns two index-aligned arrays built in one pass: gateways[i] holds an interface's own
		/// unicast address as text, and masks[i] holds its IPv4 mask.
		/// </summary>
		private static Tuple<string[], string[]> GetNonRfc1918NetworkInterfaceRanges(AddressFamily addressFamily)
		{
			var gateways = new List<string>();
			var masks = new List<string>();

			GetActiveNetworkInterfaceIpAndNetMasks(addressFamily)
				.Where(p => !IsInRfc1918IpRange(p))
				.ForEach(t => { gateways.Add(t.Item1.ToString()); masks.Add(t.Item2.ToString()); });

			return new Tuple<string[], string[]>(gateways.ToArray(), masks.ToArray());
		}

		private static IEnumerable<Tuple<IPAddress, IPAddress>> GetActiveNetworkInterfaceIpAndNetMasks(
			AddressFamily addressFamily)
		{
			// Keeps only adapters that are not loopback and are Up, and only their addresses of
			// the requested family. ToList takes a snapshot, so adapters aren't re-enumerated
			// later.
			return NetworkInterface.GetAllNetworkInterfaces().Where(r =>
					r.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
					r.OperationalStatus == OperationalStatus.Up)
				.SelectMany(s =>
					s.GetIPProperties().UnicastAddresses.Where(p => p.Address.AddressFamily == addressFamily).Select(
						q => Tuple.Create(q.Address, q.IPv4Mask?.MapToIPv4()))).ToList();
		}

		private static bool IsInRfc1918IpRange(Tuple<IPAddress, IPAddress> networkInterface)
		{
			// A null address counts as outside the private ranges, so the caller's filter keeps
			// it.
			return networkInterface.Item1?.IsInRfc1918IpRange() ?? false;
		}
	}
}
