/*
 * Detects and removes a WireGuard network adapter that is still listed but reported as not
 * present. It does this in up to three runs of the tool at DevConPath: find the adapter, query its
 * status, then remove it. The work is skipped when phantom detection is disabled, and any
 * exception is logged rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using NLog;
using Calvelix.Service.VPN.Wireguard.Options;
using Calvelix.Utilities.Network.Adapters;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.PhantomDevices;

public class PhantomDevicesRemover(IProcessHelper processHelper, WireguardOptions wireguardOptions)
    : IPhantomDevicesRemover
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    public async Task RemoveWireguardPhantomDevices()
    {
        try
        {
            if (!wireguardOptions.IsPhantomAdapterDetectionEnabled)
            {
                return;
            }

            string deviceId = await GetWireguardDeviceId();

            if (string.IsNullOrEmpty(deviceId))
            {
                return;
            }

            var isDeviceStatusAbsent = await IsWireguardDeviceStatusAbsent(deviceId);
            
            if (isDeviceStatusAbsent)
            {
                await RemovePhantomWireguardDevice(deviceId);
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error while removing phantom devices");
        }
    }

    private async Task<string> GetWireguardDeviceId()
    {
        string findAllWireGuardTunnels = await RunProcess("findall WireGuard Tunnel");
        Match adapterNameAndIdMatch = NetworkAdapterRegex.WireguardAdapterIdAndNameRegex().Match(findAllWireGuardTunnels);
        
        // Group 1 of the adapter regex is prefixed with '@', which is the form passed back as the
        // device id to the status and remove commands. No match yields an empty string, which
        // makes the caller stop.
        return adapterNameAndIdMatch.Success ? $"@{adapterNameAndIdMatch.Groups[1].Value}" : string.Empty;
    }

    private async Task<bool> IsWireguardDeviceStatusAbsent(string deviceId)
    {
        if (string.IsNullOrEmpty(deviceId))
        {
            return false;
        }
        
        string status = await RunProcess($"status {deviceId}");
        
        // Only output containing this phrase, in any letter case, marks the adapter as a phantom;
        // any other status leaves it in place.
        return status.Contains("Device is not present", StringComparison.InvariantCultureIgnoreCase);
    }

    private async Task RemovePhantomWireguardDevice(string deviceId)
    {
        if (string.IsNullOrEmpty(deviceId))
        {
            return;
        }
        
        await RunProcess($"remove {deviceId}");
    }

    private async Task<string> RunProcess(string arguments)
    {
        return await processHelper.RunProcessWithLogging(wireguardOptions.DevConPath, arguments, ProcessWindowStyle.Hidden);
    }
}
