/*
 * Adds process messaging to an Autofac container builder by registering ProcessMessageClient, then
 * the Windows messaging services, and returns the same builder so calls can be chained.
 */
using Autofac;
using Calvelix.Infrastructure.Features.ProcessMessaging.Clients;
using Calvelix.Utilities.Windows.WindowsMessaging.Registration;

namespace Calvelix.Infrastructure.Features.ProcessMessaging.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterProcessMessaging(this ContainerBuilder builder)
    {
        // Resolvable only through the interfaces it implements, not as its concrete type.
        builder.RegisterType<ProcessMessageClient>().AsImplementedInterfaces();
        builder.RegisterWindowsMessaging();

        return builder;
    }
}
