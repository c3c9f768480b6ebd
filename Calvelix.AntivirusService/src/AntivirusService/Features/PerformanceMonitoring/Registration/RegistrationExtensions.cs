/*
 * Registers the performance monitoring feature with Autofac: the two managers as single instances,
 * the reporter, data provider and counter factory under the interfaces they implement, and options
 * bound from the "PerformanceMonitoring" configuration section.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Options;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Providers;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.ProcessManagers;
using Calvelix.AntivirusService.Features.PerformanceMonitoring.Reporters;
using Calvelix.Utilities;
using Calvelix.Utilities.Diagnostics;

namespace Calvelix.AntivirusService.Features.PerformanceMonitoring.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterPerformanceMonitoring(this ContainerBuilder builder, IConfiguration configuration)
        {
            // Both managers subscribe themselves to the event aggregator in their constructors, so
            // a single instance keeps them to one subscription per container.
            builder.RegisterType<PerformanceMonitoringManager>()
                   .SingleInstance();
            
            builder.RegisterType<PerformanceAnalyticsManager>()
                   .SingleInstance();

            // Without SingleInstance, Autofac creates a new instance for each dependency, so each
            // consumer gets its own reporter and its own data provider with a separate counter
            // cache.
            builder.RegisterType<AntivirusEngineProcessPerformanceReporter>()
                   .AsImplementedInterfaces();

            builder.RegisterType<PerformanceDataProvider>()
                   .AsImplementedInterfaces();
            
            builder.RegisterOptions<PerformanceMonitoringOptions>(configuration, configurationSection: "PerformanceMonitoring");
            
            builder.RegisterType<PerformanceCounterFactory>()
                   .AsImplementedInterfaces();

            return builder;
        }
    }
}
