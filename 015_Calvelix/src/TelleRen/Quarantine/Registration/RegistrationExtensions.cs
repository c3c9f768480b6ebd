using Autofac;
using TelleRen.Common.Registration;
using TelleRen.Quarantine.DeepLinks.Actions;
using Calvelix.Common.DeepLinks.Registration;

namespace TelleRen.Quarantine.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterQuarantine(this ContainerBuilder builder)
        {
            // The deep link path opens quarantine, but only when navigation in the antivirus tab
            // is allowed.
            builder.RegisterDeepLink<OpenQuarantineAction>("/antivirus/quarantine-ul")
                .WithCanNavigateInAntivirusTabRequirements<OpenQuarantineAction>();
            return builder;
        }
    }
}
