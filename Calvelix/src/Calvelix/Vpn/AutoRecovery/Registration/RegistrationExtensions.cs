/*
 * Registers the connection auto-recovery state manager in the Autofac container as one shared
 * instance, then returns the same builder so registration calls can be chained.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Vpn.AutoRecovery.Managers;

namespace Calvelix.Vpn.AutoRecovery.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterConnectionAutoRecovery(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterType<ConnectionAutoRecoveryStateManager>().SingleInstance();
        return builder;
    }
}
