/*
 * Adds the quarantine feature to an Autofac container builder: the deep link path opens the
 * quarantine through OpenQuarantineAction under the antivirus tab's navigation requirements, and
 * the redesign and settings view models are registered.
 */
using Autofac;
using TelleRen.Common.Registration;
using TelleRen.Quarantine.DeepLinks.Actions;
using TelleRen.Quarantine.ViewModels;
using Calvelix.Common.DeepLinks.Registration;
using Calvelix.Common.Registration;

namespace TelleRen.Quarantine.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterQuarantine(this ContainerBuilder builder)
        {
            builder.RegisterDeepLink<OpenQuarantineAction>("/antivirus/quarantine-ul")
                .WithCanNavigateInAntivirusTabRequirements<OpenQuarantineAction>();

            // Each one's panel is activated and deactivated with it.
            builder.RegisterViewModel<QuarantineAvRedesignViewModel>();
            builder.RegisterViewModel<QuarantineSettingsViewModel>();
            // Returns the same builder so calls can be chained.
            return builder;
        }
    }
}
