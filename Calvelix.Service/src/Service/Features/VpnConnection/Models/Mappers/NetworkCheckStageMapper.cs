/*
 * Turns the boolean flags of an experiment configuration into the sequence of network check stages
 * to run, with one stage for each enabled flag.
 */
using System.Collections.Generic;

using Calvelix.Service.Features.VpnConnection.Experiments.Models;

namespace Calvelix.Service.Features.VpnConnection.Models.Mappers;

public static class NetworkCheckStageMapper
{
    /// <summary>
    /// Lazily yields the stages in the fixed order of the checks below, whatever order the flags
    /// have in the config. With all flags off the sequence is empty. With only the adapter and kill
    /// switch flags on, it yields WireguardAdapterCreated and then KillSwitchEnabled. Enumerating
    /// the result again reads the flags again.
    /// </summary>
    public static IEnumerable<NetworkCheckStage> ToNetworkCheckStages(this ConnectionNetworkCheckerExperimentConfig config)
    {
        if (config.CheckNetworkOnConnectionIntended)
        {
            yield return NetworkCheckStage.ConnectionIntended;
        }

        if (config.CheckNetworkAfterWireguardServiceStarted)
        {
            yield return NetworkCheckStage.WireguardServiceStarted;
        }

        if (config.CheckNetworkAfterWireguardAdapterCreated)
        {
            yield return NetworkCheckStage.WireguardAdapterCreated;
        }

        if (config.CheckNetworkAfterDhcpLeakProtectionEnabled)
        {
            yield return NetworkCheckStage.DhcpLeakProtectionEnabled;
        }

        if (config.CheckNetworkAfterWfpLeakProtectionEnabled)
        {
            yield return NetworkCheckStage.WfpLeakProtectionEnabled;
        }

        if (config.CheckNetworkAfterKillSwitchEnabled)
        {
            yield return NetworkCheckStage.KillSwitchEnabled;
        }

        if (config.CheckNetworkAfterIpv6Disabled)
        {
            yield return NetworkCheckStage.Ipv6Disabled;
        }
    }
}
