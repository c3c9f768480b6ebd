/*
 * Registers the user-app provider, the package metadata reader and the apps-folder source with
 * Autofac under all interfaces each one implements, with one shared instance per container.
 * AppsFolderSource thereby becomes one of the IAppsSource items injected into UserAppsProvider.
 */
using Autofac;
using Calvelix.Utilities.Windows.UserApps.Providers;
using Calvelix.Utilities.Windows.UserApps.Sources;

namespace Calvelix.Utilities.Windows.UserApps.Registration;

public static class RegistrationExtensions
{
    public static void RegisterUserAppProvider(this ContainerBuilder builder)
    {
        builder
            .RegisterType<UserAppsProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder
            .RegisterType<MicrosoftStoreAppMetadataProvider>()
            .AsImplementedInterfaces()
            .SingleInstance();

        builder
            .RegisterType<AppsFolderSource>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
