/*
 * Configures Windows service recovery through Topshelf so that, after a crash, the setup program
 * is launched to restore network adapters. For the first two failures it also restarts the VPN
 * service. Delays and the failure-count reset period come from ServiceOptions.
 */
using System;
using System.IO;
using Calvelix.Service.Constants;
using Calvelix.Utilities;
using Topshelf;
using Calvelix.Utilities.Environments;

namespace Calvelix.Service.Recovery;

public static class ServiceRecoveryConfiguratorExtensions
{
    private const string RestoreNetworkAdaptersArg = "--restore-network-adapters";
    private const string StartVpnServiceArg = "--start-vpn-service";
    private const string SetupServiceAppName = "Calvelix.Vpn.Setup";
        
    public static void Configure(this ServiceRecoveryConfigurator configurator, ServiceOptions serviceOptions)
    {
        string serviceSetupPath = GetServiceSetupPath();

        // Both arguments are wrapped in one quoted commands: value so the setup program receives
        // them together.
        configurator.RunProgram(serviceOptions.ServiceFirstRestartDelay, $"{serviceSetupPath} commands:\"{RestoreNetworkAdaptersArg} {StartVpnServiceArg}\"");
        configurator.RunProgram(serviceOptions.ServiceSecondRestartDelay, $"{serviceSetupPath} commands:\"{RestoreNetworkAdaptersArg} {StartVpnServiceArg}\"");
        // The third action, used for later failures, only restores network adapters and does not
        // restart the service.
        configurator.RunProgram(serviceOptions.ServiceThirdRestartDelay, serviceSetupPath + " --restore-network-adapters");

        configurator.SetResetPeriod(serviceOptions.ServiceResetCrashTimerInDays);
    }
        
    private static string GetServiceSetupPath()
    {
        // For example, the setup program resolves to <special
        // folder>\Calvelix\Calvelix.Vpn.Setup.exe.
        string applicationDirectory = Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder);
        return Path.Combine(applicationDirectory, "Calvelix", $"{SetupServiceAppName}.exe");
    }
}
