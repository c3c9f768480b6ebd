/*
 * Registers the shared deep-link services: the runner, the parser and the manager that forwards
 * links from other instances. It also offers RegisterDeepLink, which starts a DeepLinkBuilder for
 * one keyed link.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Common.DeepLinks.Managers;
using Calvelix.Common.DeepLinks.Parsers;
using Calvelix.Common.DeepLinks.Runners;

namespace Calvelix.Common.DeepLinks.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterDeepLinks(this ContainerBuilder builder, IConfiguration configuration)
    {
        builder.RegisterType<DeepLinkRunner>().AsImplementedInterfaces();
        builder.RegisterType<DeepLinkParser>().AsImplementedInterfaces();
        builder.RegisterType<DeepLinkFromOtherInstanceManager>().AsSelf();
        return builder;
    }

    public static DeepLinkBuilder<TDeepLinkAction> RegisterDeepLink<TDeepLinkAction>(this ContainerBuilder builder,
        string key) where TDeepLinkAction : IDeepLinkAction
    {
        // The builder registers the link as soon as it is created, and chained WithRequirement
        // calls only add requirements to it.
        return new DeepLinkBuilder<TDeepLinkAction>(builder, key);
    }
}
