/*
 * Adds the feature status diagnostics types to an Autofac container builder, each as one shared
 * instance per container, and returns the same builder so registrations can be chained.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Common.FeatureStatusDiagnostics.Logging;
using Calvelix.Common.FeatureStatusDiagnostics.ProcessManagers;

namespace Calvelix.Common.FeatureStatusDiagnostics.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterFeatureStatusDiagnostics(this ContainerBuilder builder, IConfiguration configuration)
        {
            builder.RegisterType<FeatureStatusDiagnosticsManager>().AsSelf().SingleInstance();
            // The logger resolves through its implemented interfaces only, while the manager above
            // resolves by its concrete type.
            builder.RegisterType<FeatureStatusLogger>().AsImplementedInterfaces().SingleInstance();

            return builder;
        }
    }
}
