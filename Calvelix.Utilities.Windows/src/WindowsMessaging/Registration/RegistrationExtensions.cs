/*
 * Registers WindowsMessageClient under all its interfaces; with no lifetime given, Autofac creates
 * a new instance for each resolve.
 */
using Autofac;
using Calvelix.Utilities.Windows.WindowsMessaging.Clients;

namespace Calvelix.Utilities.Windows.WindowsMessaging.Registration;

public static class RegistrationExtensions
{
    public static void RegisterWindowsMessaging(this ContainerBuilder builder)
    {
        builder
            .RegisterType<WindowsMessageClient>()
            .AsImplementedInterfaces();
    }
}
