/*
 * Tracks whether the network is reachable and which IPv4 address the first active Ethernet or
 * Wi-Fi adapter holds, raising NetworkChanged when that address changes. The constructor
 * subscribes to the system's static address and availability notifications. Initialize takes the
 * first reading. Each address notification repeats that reading: it asks the availability checker,
 * then rescans the adapters. Availability notifications only copy the system's flag and do not
 * consult the checker.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using NLog;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Utilities;
// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Network
{
	public class NetworkObserver : INetworkObserver
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;

		public event Action<NetworkChanged> NetworkChanged;

		private bool isNetworkAvailableVolatilePropertyBackingField;

		public bool IsNetworkAvailable
		{
			get
			{
				return isNetworkAvailableVolatilePropertyBackingField;
			}
			private set
			{
				isNetworkAvailableVolatilePropertyBackingField = value;
			}
		}

		private string localIpVolatilePropertyBackingField;

		public string LocalIp
		{
			get
			{
				return localIpVolatilePropertyBackingField;
			}
			private set
			{
				localIpVolatilePropertyBackingField = value;
			}
		}

		public NetworkObserver(INetworkAvailabilityChecker networkAvailabilityChecker)
		{
			_networkAvailabilityChecker = networkAvailabilityChecker;
			NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
			NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
		}

		public void Initialize()
		{
			GetNetworkConnectivityState();
		}

		private void UpdateNetworkAvailability()
		{
			IsNetworkAvailable = _networkAvailabilityChecker.IsAvailable(0L);
		}

		private void LoadLocalIpAddress()
		{
			try
			{
				// Picks the first Ethernet or Wi-Fi adapter that is up and whose name does not
				// start with StringResources.Search_query_error_occurred; if none matches, LocalIp
				// keeps its last value.
				NetworkInterface first = (from x in NetworkInterface.GetAllNetworkInterfaces()
										  where (x.NetworkInterfaceType == NetworkInterfaceType.Ethernet || x.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) && x.NetworkInterfaceType != NetworkInterfaceType.Loopback && x.NetworkInterfaceType != NetworkInterfaceType.Tunnel && x.OperationalStatus == OperationalStatus.Up && !x.Name.StartsWith(StringResources.Search_query_error_occurred)
										  select x).FirstOrDefault();
				if (first == null)
				{
					return;
				}
				string ipAddress = (from x in first.GetIPProperties().UnicastAddresses
									where x.Address.AddressFamily == global::System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(x.Address)
									select x).FirstOrDefault()?.Address.ToString();
				if (LocalIp != null && LocalIp != ipAddress)
				{
					NetworkChanged?.Invoke(new NetworkChanged(ipAddress));
				}
				LocalIp = ipAddress;
			}
			catch (Exception exception)
			{
				// Failures, including exceptions thrown by NetworkChanged handlers, are logged and
				// leave LocalIp unchanged.
				Log.Error(exception, StringResources.Server_maintenance_description);
			}
		}

		private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
		{
			GetNetworkConnectivityState();
		}

		private void GetNetworkConnectivityState()
		{
			UpdateNetworkAvailability();
			LoadLocalIpAddress();
		}

		private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			IsNetworkAvailable = e.IsAvailable;
		}
	}
}
