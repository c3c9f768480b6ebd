using Autofac;
using TelleRen.Common.Registration;
using TelleRen.Scan.DeepLinks.Actions;
using Calvelix.Common.DeepLinks.Registration;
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
        
        return builder;
    }
}
