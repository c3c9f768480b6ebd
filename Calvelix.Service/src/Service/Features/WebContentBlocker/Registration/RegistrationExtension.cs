/*
 * Wires the web content blocker into an Autofac container. It binds its options and DNS filter
 * settings from configuration and registers its services, observers and managers. It sets up two
 * password-protected LiteDB files under the common application data folder, binds repositories to
 * them, and adds a MediatR pipeline behavior. RegisterWebContentBlocker is the public entry point
 * and calls the private steps in turn. The DNS filter settings are read and checked during
 * registration, so a missing required key stops the setup before the container is ever built.
 */
using System.Net.NetworkInformation;
using Autofac;
using Autofac.Core;
using Autofac.Extensions.DependencyInjection;
using Calvelix.Service.Features.WebContentBlocker.Decorators;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Exceptions;
using Calvelix.Service.Features.WebContentBlocker.Factories;
using Calvelix.Service.Features.WebContentBlocker.Managers;
using Calvelix.Service.Features.WebContentBlocker.Middlewares;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.NativeMethods;
using Calvelix.Service.Features.WebContentBlocker.Observers;
using Calvelix.Service.Features.VpnConnection.Providers;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Service.Features.WebContentBlocker.Providers;
using Calvelix.Service.Features.WebContentBlocker.Protection;
using Calvelix.Service.Features.WebContentBlocker.Services;
using Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices;
using Calvelix.Service.Features.WebContentBlocker.Services.Monitoring;
using Calvelix.Infrastructure.Networking.NetworkAdapters;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Observers;
using Calvelix.Infrastructure.Networking.NetworkCommands;
using Calvelix.Infrastructure.Networking.WebContentBlocker;
using Calvelix.Utilities;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.Security;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Factories;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Options;
using Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories.WebContentBlockerRepositories;
using LiteDB;
using MediatR;
using Microsoft.Extensions.Configuration;

namespace Calvelix.Service.Features.WebContentBlocker.Registration;

public static class RegistrationExtension
{
    /// <summary>
    /// Returns the same builder so calls can be chained; option registration runs first, so a
    /// ConfigParameterMissingException from the DNS filter settings leaves this method before any
    /// service or database is registered.
    /// </summary>
    public static ContainerBuilder RegisterWebContentBlocker(this ContainerBuilder builder,
        IConfiguration configuration)
    {
        RegisterWebContentBlockerOptions(builder, configuration);
        RegisterServices(builder);
        RegisterPersistence(builder);
        RegisterNetworkAdapterPersistence(builder);
        RegisterMessageMiddleware(builder);
        return builder;
    }

    private static void RegisterPersistence(this ContainerBuilder configuration)
    {
        // Settings for webContentBlocker.dat: the password is a hash that HashProvider computes
        // from a fixed string, and creating the shared connection is allowed three retries.
        var servicePersistenceOptions = new PersistenceOptions
        {
            DbFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Calvelix\webContentBlocker.dat"),
            DbPassword = HashProvider.GetHash("WebContentBlockerCategoryRepository"),
            ConnectionCreationRetryCount = 3
        };
        // The lambda runs on first resolve, not here; SingleInstance keeps one shared database
        // object for the container's lifetime, and the name separates it from the adapter
        // configuration database below, since both are registered as ILiteDatabase.
        configuration.Register(p => p.Resolve<IDatabaseFactory>().CreateShared(servicePersistenceOptions))
            .Named<ILiteDatabase>("webContentBlockerDatabase")
            .SingleInstance();
        // Matches any constructor parameter typed ILiteDatabase and supplies the named database,
        // so every repository given this parameter works on webContentBlocker.dat.
        var db = new ResolvedParameter((p, _) => p.ParameterType == typeof(ILiteDatabase),
            (_, b) => b.ResolveNamed<ILiteDatabase>("webContentBlockerDatabase"));
        configuration.RegisterType<DnsFilterSettingsRepository>().WithParameter(db).AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<NetworkAdapterWithIpv6Repository>().WithParameter(db).AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<WebContentBlockerCategoryRepository>().WithParameter(db).AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<WebContentBlockerSettingsRepository>().WithParameter(db).AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<WebContentBlockerRepository>().AsImplementedInterfaces().SingleInstance();
    }

    private static void RegisterNetworkAdapterPersistence(this ContainerBuilder configuration)
    {
        // Same pattern as the blocker database, but with its own file and password for network
        // adapter configurations, so the two stores keep separate connections.
        var servicePersistenceOptions = new PersistenceOptions
        {
            DbFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Calvelix\networkAdapterConfigurations.dat"),
            DbPassword = HashProvider.GetHash("NetworkAdapterConfigurationRepository"),
            ConnectionCreationRetryCount = 3
        };

        configuration.Register(p => p.Resolve<IDatabaseFactory>().CreateShared(servicePersistenceOptions))
            .Named<ILiteDatabase>("networkAdapterConfigurationsDatabase")
            .SingleInstance();
        // Ties NetworkAdapterConfigurationRepository's ILiteDatabase parameter to
        // networkAdapterConfigurations.dat instead of the blocker database.
        var db = new ResolvedParameter((p, _) => p.ParameterType == typeof(ILiteDatabase),
            (_, b) => b.ResolveNamed<ILiteDatabase>("networkAdapterConfigurationsDatabase"));
        configuration.RegisterType<NetworkAdapterConfigurationRepository>().WithParameter(db)
            .AsImplementedInterfaces().SingleInstance();
    }

    private static void RegisterServices(this ContainerBuilder configuration)
    {
        // Registrations without SingleInstance give a new instance on each resolve; those marked
        // SingleInstance are shared for the container's lifetime.
        configuration.RegisterType<DnsFilterService>().AsImplementedInterfaces();
        configuration.RegisterType<DnsFilterNativeMethodsWrapper>().AsImplementedInterfaces();
        configuration.RegisterType<NetworkAdapterService>().AsImplementedInterfaces().SingleInstance();
        configuration.RegisterType<ManagementObjectQuery>().AsImplementedInterfaces();
        configuration.RegisterType<NetworkChangeNotifier>().AsImplementedInterfaces();
        configuration.RegisterType<NetworkAdapterIdProvider>().AsImplementedInterfaces().SingleInstance();
        configuration.RegisterType<NetshWrapper>().AsImplementedInterfaces().SingleInstance();
        configuration.RegisterType<WebContentBlockerWorkflowStepFactory>().AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<WebContentBlockerContextFactory>().AsImplementedInterfaces().SingleInstance();
        configuration.RegisterType<RegistryProvider>().AsImplementedInterfaces();
        // Qualified with Services because, inside this namespace, the bare name WebContentBlocker
        // refers to the enclosing namespace segment rather than the class.
        configuration.RegisterType<Services.WebContentBlocker>().AsImplementedInterfaces().SingleInstance();
        // Anything resolving IWebContentBlocker receives WebContentBlockerDnsErrorDecorator
        // wrapped around the singleton registered above, not the class itself.
        configuration.RegisterDecorator<WebContentBlockerDnsErrorDecorator, IWebContentBlocker>();

        configuration.RegisterType<VpnConnectionStateProvider>().AsImplementedInterfaces();
        // AsSelf only, so these managers are resolved by their concrete type, each as one shared
        // instance.
        configuration.RegisterType<WebContentBlockerStateManager>().AsSelf().SingleInstance();
        configuration.RegisterType<WebContentBlockerHealthCheckManager>().AsSelf().SingleInstance();

        configuration.RegisterType<WebContentBlockerDataSynchronizer>().AsImplementedInterfaces();
        configuration.RegisterType<WebContentBlockerSettingsSynchronizer>().AsImplementedInterfaces();
        configuration.RegisterType<WebContentBlockerSynchronizationManager>().AsSelf().SingleInstance();
        configuration.RegisterType<WebContentBlockerRemoveManager>().AsSelf().SingleInstance();

        configuration.RegisterType<WebContentBlockerHealthChecker>().AsImplementedInterfaces().SingleInstance();

        configuration.RegisterType<TwoFactorAuthenticator>().AsImplementedInterfaces();
        // AsSelf and AsImplementedInterfaces on a single SingleInstance registration, so resolving
        // the class or any of its interfaces returns the same observer object.
        configuration.RegisterType<WebContentBlockerStateObserver>().AsSelf().AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<WebContentBlockerFeatureObserver>().AsSelf().AsImplementedInterfaces()
            .SingleInstance();

        configuration.RegisterType<DnsServerProvider>().AsImplementedInterfaces();
        configuration.RegisterType<WebContentBlockerDnsServerProvider>().AsImplementedInterfaces();
        configuration.RegisterType<GatewayNetworkAdapterObserver>().AsSelf().AsImplementedInterfaces()
            .SingleInstance();
        configuration.RegisterType<RegistryProvider>().AsImplementedInterfaces();
        configuration.RegisterType<NetworkAdapterRestorer>().AsImplementedInterfaces();

        configuration.RegisterType<WebContentBlockerCommandCoordinator>().AsImplementedInterfaces().SingleInstance();
    }

    private static void RegisterWebContentBlockerOptions(this ContainerBuilder configuration,
        IConfiguration configurationRoot)
    {
        // Binds the webContentBlockerOptions configuration section to WebContentBlockerOptions
        // through the RegisterOptions helper.
        configuration.RegisterOptions<WebContentBlockerOptions>(
            configurationRoot, "webContentBlockerOptions");

        // Read and checked now rather than at resolve time, then registered as a ready-made
        // instance that every consumer shares.
        var dnsFilterConfig = RetrieveDnsFilterOptions(configurationRoot);
        configuration.RegisterInstance(dnsFilterConfig).AsSelf().SingleInstance();
    }

    private static void RegisterMessageMiddleware(this ContainerBuilder configuration)
    {
        // Open generic registration: Autofac closes the behavior for each request and response
        // pair MediatR resolves, and SingleInstance keeps one behavior object per closed type.
        configuration.RegisterGeneric(typeof(WebContentBlockerMessageBehavior<,>))
            .As(typeof(IPipelineBehavior<,>))
            .SingleInstance();
    }

    private static DnsFilterOptions RetrieveDnsFilterOptions(IConfiguration configuration)
    {
        // Reads the section named by DnsFilterOptions.SectionName; the string keys use ?? throw
        // because GetValue<string> returns null when a key is absent.
        var section = configuration.GetSection(DnsFilterOptions.SectionName);

        var url = section.GetValue<string>("dohServerEndpointUrlAddress")
                  ?? throw new ConfigParameterMissingException("dohServerEndpointUrlAddress");
        var name = section.GetValue<string>("dohServerName")
                   ?? throw new ConfigParameterMissingException("dohServerName");
        // GetValue<int> yields 0 when the key is absent, so 0 counts as missing; for example, a
        // section with no dohServerEndpointPort entry throws an exception naming that key.
        var port = section.GetValue<int>("dohServerEndpointPort");
        if (port == 0)
        {
            throw new ConfigParameterMissingException("dohServerEndpointPort");
        }

        var dnsTimeout = section.GetValue<TimeSpan>("dnsRequestTimeout");
        if (dnsTimeout == TimeSpan.MinValue)
        {
            throw new ConfigParameterMissingException("dnsRequestTimeout");
        }

        var dohTimeout = section.GetValue<TimeSpan>("dohRequestTimeout");
        if (dohTimeout == TimeSpan.MinValue)
        {
            throw new ConfigParameterMissingException("dohRequestTimeout");
        }

        var serverUnusedEntryCacheTimeTtl =
            section.GetValue<TimeSpan>("dohServerUnusedEntryCacheTtl");
        if (serverUnusedEntryCacheTimeTtl == TimeSpan.MinValue)
        {
            throw new ConfigParameterMissingException("dohServerUnusedEntryCacheTtl");
        }

        var serverBlockedEntryCacheTimeTtl =
            section.GetValue<TimeSpan>("dohServerBlockedEntryCacheTtl");
        if (serverBlockedEntryCacheTimeTtl == TimeSpan.MinValue)
        {
            throw new ConfigParameterMissingException("dohServerBlockedEntryCacheTtl");
        }

        // URL and port are combined into one endpoint object; the name and the four time spans are
        // passed through as read.
        return new DnsFilterOptions
        {
            DohServerEndpoint = new UrlEndpoint { UrlAddress = url, Port = port },
            DohServerName = name,
            DohServerUnusedEntryCacheTtl = serverUnusedEntryCacheTimeTtl,
            DohServerBlockedEntryCacheTtl = serverBlockedEntryCacheTimeTtl,
            DohRequestTimeout = dohTimeout,
            DnsRequestTimeout = dnsTimeout
        };
    }
}
