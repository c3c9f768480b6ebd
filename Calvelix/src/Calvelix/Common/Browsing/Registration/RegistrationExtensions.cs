/*
 * Registers the browsing services with Autofac. These are one shared show manager, options read
 * from the "browserOptions" configuration section, and the browser, URL modifier and locale
 * provider exposed through their interfaces.
 */
using Autofac;

using Microsoft.Extensions.Configuration;
using Calvelix.Common.Browsing.Managers;
using Calvelix.Common.Browsing.Options;
using Calvelix.Common.Browsing.Providers;
using Calvelix.Common.Browsing.UrlModifiers;
using Calvelix.Utilities.Browsing;

namespace Calvelix.Common.Browsing.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterBrowsing(this ContainerBuilder builder, IConfiguration config)
    {
        // SingleInstance makes every resolve share one manager, while the other types here get
        // Autofac's default of a new instance per dependency.
        builder.RegisterType<BrowserShowManager>().SingleInstance();
        builder.RegisterInstance(BuildBrowserOptions(config));
        builder.RegisterType<Browser>().AsImplementedInterfaces();
        builder.RegisterType<UnconstrainedUrlModifier>().AsImplementedInterfaces();
        builder.RegisterType<AppLocaleProvider>().AsImplementedInterfaces();
        return builder;
    }

    private static BrowserOptions BuildBrowserOptions(IConfiguration config)
    {
        // Options are bound once at registration, so configuration read later does not change the
        // registered instance.
        return config.GetSection("browserOptions").Get<BrowserOptions>();
    }
}
