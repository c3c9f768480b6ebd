/*
 * Writes saved DNS server settings back into the registry for one network adapter. First the
 * adapter's TCP/IP parameters key gets the saved preferred and alternative IPv4 DNS servers. Then
 * each profile subkey under it gets the name servers saved for the profile with the same id.
 * Failing to open or write the main key stops the restore and yields false, while problems with
 * single profiles are only logged. An empty server list writes an empty NameServer value, which
 * the log shows as Auto.
 */
using FluentResults;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Utilities.Registries;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using System.Threading;
using System;

namespace Calvelix.Infrastructure.Networking.WebContentBlocker
{
    public class NetworkAdapterRestorer : INetworkAdapterRestorer
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IRegistryProvider _registryProvider;

        public NetworkAdapterRestorer(IRegistryProvider registryProvider)
        {
            _registryProvider = registryProvider;
        }

        public bool TryRestoreNetworkAdapter(NetworkAdapterConfiguration networkAdapterToRestore, CancellationToken token)
        {
            if (networkAdapterToRestore == null)
            {
                return false;
            }

            // Success reflects only the main key, since the profile pass below returns Ok in every
            // case.
            return RestoreAdapterConfiguration(networkAdapterToRestore).IsSuccess;
        }

        private Result RestoreAdapterConfiguration(NetworkAdapterConfiguration networkAdapterToRestore)
        {
            _logger.Info($"Restoring network adapter {networkAdapterToRestore.NetworkAdapterName} configuration to DNS IP address: {networkAdapterToRestore.PreferredDnsIpAddressIpv4}");
            // Order matters: preferred comes first, then alternative, and that is the order
            // written to NameServer.
            List<IPAddress> mainConfigurationIps = GetMainProfileIps(networkAdapterToRestore);

            Result<IRegistryWrapper> networkInterfaceRegistryKey = RestoreAdapterRegistry(
                networkAdapterToRestore.NetworkAdapterId, mainConfigurationIps);
            if (networkInterfaceRegistryKey.IsFailed)
            {
                return Result.Fail("Failed to restore Network interface registry");
            }

            return RestoreNetworkAdapterProfiles(networkInterfaceRegistryKey.Value,
                networkAdapterToRestore.ProfilesConfigurations);
        }

        /// <summary>
        /// Skips null addresses, so the list holds zero to two entries; with both set, the value is
        /// the preferred address, a comma, then the alternative.
        /// </summary>
        private static List<IPAddress> GetMainProfileIps(NetworkAdapterConfiguration networkAdapterToRestore)
        {
            List<IPAddress> mainConfigurationIps = new List<IPAddress>();
            if (networkAdapterToRestore.PreferredDnsIpAddressIpv4 != null)
            {
                mainConfigurationIps.Add(networkAdapterToRestore.PreferredDnsIpAddressIpv4);
            }

            if (networkAdapterToRestore.AlternativeDnsIpAddressIpv4 != null)
            {
                mainConfigurationIps.Add(networkAdapterToRestore.AlternativeDnsIpAddressIpv4);
            }

            return mainConfigurationIps;
        }

        private static Result RestoreNetworkAdapterProfiles(IRegistryWrapper networkInterfaceRegistryKey,
            List<NetworkAdapterProfileConfiguration> profileConfigurations)
        {
            // Walks the subkeys present in the registry, not the saved list, so saved profiles
            // without a subkey are ignored and subkeys without a saved profile are logged and
            // skipped.
            var profileRegistryKeyNames = networkInterfaceRegistryKey.GetSubRegistryNames();
            foreach (var subKeyName in profileRegistryKeyNames)
            {
                _logger.Info("Restoring network adapter profile " + subKeyName);
                // Opened for writing so NameServer can be set; the using releases each subkey
                // handle before the next.
                using (var profileRegistryKey = networkInterfaceRegistryKey.OpenSubRegistry(subKeyName, true))
                {
                    var profileConfiguration = profileConfigurations.FirstOrDefault(x => x.ProfileId == subKeyName);

                    if (profileRegistryKey == null || profileConfiguration == null)
                    {
                        _logger.Warn("Failed to restore network adapter profile: " + subKeyName);
                        continue;
                    }

                    // The Result of this write does not affect what the method returns.
                    RestoreRegistryEntry(profileConfiguration.NameServers, profileRegistryKey, subKeyName);
                }
            }

            return Result.Ok();
        }

        private Result<IRegistryWrapper> RestoreAdapterRegistry(Guid networkAdapterGuid, List<IPAddress> mainConfigurationIps)
        {
            Result<IRegistryWrapper> networkInterfaceRegistryKeyResult =
                _registryProvider.NetworkInterfaceTcpIpParameters(networkAdapterGuid, true);
            if (networkInterfaceRegistryKeyResult.IsFailed)
            {
                return Result.Fail("Failed to find Network adapter registry");
            }

            IRegistryWrapper networkInterfaceRegistryKey = networkInterfaceRegistryKeyResult.Value;

            Result restoringResult =
                RestoreRegistryEntry(mainConfigurationIps, networkInterfaceRegistryKey, networkAdapterGuid.ToString());

            if (restoringResult.IsFailed)
            {
                return Result.Fail("Failed to restore network adapter main configuration");
            }

            // The open key is passed on so the profile pass can enumerate its subkeys.
            return Result.Ok(networkInterfaceRegistryKey);
        }

        private static Result RestoreRegistryEntry(List<IPAddress> nameServers, IRegistryWrapper registryKey,
            string registryKeyName)
        {
            // Each IPAddress is turned into text by ToString and joined with commas without
            // spaces; an empty list gives an empty string.
            string nameServersString = string.Join(',', nameServers);
            Result restoringResult = registryKey.SetValue("NameServer", nameServersString, RegistryValueKind.Unknown);

            // Used only for the log: a blank value means no static servers and is shown as Auto.
            string restoredIpAddress = string.IsNullOrWhiteSpace(nameServersString) ? "Auto" : nameServersString;
            _logger.Info("Restoring network adapter profile " + registryKeyName + " configuration to DNS IP address: " + restoredIpAddress);
            // The log line above is written whether or not SetValue succeeded.
            return restoringResult;
        }
    }
}
