/*
 * Registers the diagnostics hub, the diagnostics manager and the analytics manager with an Autofac
 * builder, then returns the builder for chaining.
 */
using Autofac;
using BrivaRia;
using Calvelix.Service.Features.Diagnostics.Hubs;
using Calvelix.Service.Features.Diagnostics.Managers;

namespace Calvelix.Service.Features.Diagnostics.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterDiagnostics(this ContainerBuilder builder)
    {
        builder
                .RegisterType<DiagnosticsHub>()
                .AsImplementedInterfaces()
                .SingleInstance();
            // No lifetime is set here, so Autofac's default applies and each resolution gets a new
            // manager.
            builder
                .RegisterType<DiagnosticsManager>()
                .As<IDiagnosticsManager>();
            builder
                .RegisterType<DiagnosticsCollectionAnalyticsManager>()
                .SingleInstance();

            return builder;
    }
}
