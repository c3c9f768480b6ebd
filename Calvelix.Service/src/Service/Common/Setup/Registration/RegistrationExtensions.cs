using System;
using System.IO;
using Autofac;
using Calvelix.Service.Common.Setup.Executors;
using Calvelix.Service.Common.Setup.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;

namespace Calvelix.Service.Common.Setup.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterCommonSetup(this ContainerBuilder container,
        IEnvironmentNameProvider environmentProvider)
    {
        container.RegisterType<VpnSetupExecutor>().AsImplementedInterfaces();

        RegisterVpnSetupOptions(container, environmentProvider);

        return container;
    }

    private static void RegisterVpnSetupOptions(this ContainerBuilder container,
        IEnvironmentNameProvider environmentProvider)
    {
        // In debug the setup tool runs from its own build output. The path swaps the service
        // folder segment, so ...\Calvelix.Service\bin\Debug\ becomes
        // ...\Calvelix.Vpn.Setup\bin\Debug\. If that segment is absent, the path is unchanged.
        var calvelixPath = environmentProvider.IsDebug
            ? AppDomain.CurrentDomain.BaseDirectory.Replace("\\Calvelix.Service\\", "\\Calvelix.Vpn.Setup\\")
            : Path.Combine(Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder),
                "Calvelix");

        var vpnSetupOptions = new VpnSetupOptions
        {
            VpnSetupExePath = Path.Combine(calvelixPath, "Calvelix.Vpn.Setup.exe")
        };

        // One shared instance, built once at registration.
        container.RegisterInstance(vpnSetupOptions);
    }
}
