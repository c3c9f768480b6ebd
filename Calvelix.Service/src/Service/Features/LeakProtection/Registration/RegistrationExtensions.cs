/*
 * Registers the leak-protection services in Autofac. Options are bound from the
 * "LeakProtectionOptions" configuration section, and one LeakProtector is shared. Both execution
 * strategies are registered, along with a composite that picks one of them for each call.
 */
using Autofac;

using Microsoft.Extensions.Configuration;

using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.LeakProtection.Managers;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Service.Features.LeakProtection.Strategies;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.LeakProtection.Registration;

public static class RegistrationExtensions
{
    public static void RegisterLeakProtection(this ContainerBuilder builder, IConfiguration configuration, string[] killSwitchAppExclusions)
    {
        builder.RegisterOptions<LeakProtectionOptions>(configuration, "LeakProtectionOptions");

        // "appsToExcept" must match the LeakProtector constructor parameter name. SingleInstance
        // makes the ILeakProtector registration and the concrete type resolve to the same object.
        builder.RegisterType<LeakProtector>()
            .WithParameter(new NamedParameter("appsToExcept", killSwitchAppExclusions))
            .As<ILeakProtector>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<LeakProtectionExecutionWithCancellationStrategy>();
        builder.RegisterType<LeakProtectionExecutionWithPollyStrategy>();
        // The two concrete strategies are registered only as their own types, so they are resolved
        // by class here. They are passed by position: legacy first, then new.
        builder.Register(c =>
        {
            var mediator = c.Resolve<MediatR.IMediator>();
            var newStrategy = c.Resolve<LeakProtectionExecutionWithPollyStrategy>();
            var legacyStrategy = c.Resolve<LeakProtectionExecutionWithCancellationStrategy>();

            return new FeatureCompositeLeakProtectionExecutionStrategy(mediator, legacyStrategy, newStrategy);
        }).AsImplementedInterfaces();

        builder.RegisterType<LeakProtectionExclusionsManager>()
            .SingleInstance();
    }
}
