using Autofac;
using TelleRen.Common.Registration;
using TelleRen.Scan.DeepLinks.Actions;
using TelleRen.Scan.ViewModels;
using Calvelix.Common.DeepLinks.Registration;
using Calvelix.Common.Registration;
using Calvelix.Routing;

namespace TelleRen.Scan.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterScan(this ContainerBuilder builder)
    {
        // Maps this deep link path to the manual scans action, gated by the antivirus tab
        // navigation checks.
        builder.RegisterDeepLink<OpenManualScansAction>("/antivirus/manualscans-ul")
            .WithCanNavigateInAntivirusTabRequirements<OpenManualScansAction>();

        // The antivirus area's conductor and router (ScanViewModel, which also makes that router,
        // is an older host that nothing opens).
        builder.RegisterConductorViewModel<AntivirusMainViewModel>();
        // Its scheduled scans panel is activated with it.
        builder.RegisterViewModel<ManualScansViewModel>();
        
        return builder;
    }
}
