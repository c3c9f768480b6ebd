/*
 * Registers the proxy monitoring feature in an Autofac container. It binds two options types from
 * configuration sections, registers three manager types and the status reporter as singletons, and
 * adds a health-check client that sends its requests through the configured proxy. It also
 * registers the status checks, where the composite check wraps the configuration check and the
 * health check and is the only registration exposed as IProxyStatusCheck, which the reporter
 * consumes. The builder is returned so that calls can be chained.
 */
using System.Net.Http;
using Autofac;
using Microsoft.Extensions.Configuration;
using TelleRen.Core.EndPointProtection;
using Calvelix.API.Antivirus.Features.ProxyMonitoring.Clients;
using Calvelix.API.Antivirus.Features.ProxyMonitoring.Options;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Checks;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Options;
using Calvelix.AntivirusService.Features.ProxyMonitoring.ProcessManagers;
using Calvelix.AntivirusService.Features.ProxyMonitoring.Reporters;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.ProxyMonitoring.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterProxyMonitoring(this ContainerBuilder builder,
        IConfiguration configuration)
    {
        builder.RegisterOptions<ProxyMonitoringOptions>(configuration, "ProxyMonitoringOptions");
        builder.RegisterOptions<ProxyHealthCheckOptions>(configuration, "ProxyHealthCheckOptions");

        builder.RegisterType<AntivirusProxyMonitoringManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusProxyStatusCheckingManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusProxyMonitoringAnalyticsManager>()
            .AsSelf()
            .SingleInstance();

        builder.RegisterType<AntivirusProxyStatusReporter>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // EppInstallerOptions is not registered in this method, so it must already be resolvable
        // when this client is first built; its ProxyUrl becomes the proxy for every request, and
        // UseProxy forces that proxy on.
        builder.Register(ctx =>
            {
                var eppInstallerOptions = ctx.Resolve<EppInstallerOptions>();
                var proxyHealthCheckOptions = ctx.Resolve<ProxyHealthCheckOptions>();

                var httpClientHandler = new HttpClientHandler
                {
                    Proxy = new System.Net.WebProxy(eppInstallerOptions.ProxyUrl),
                    UseProxy = true
                };

                // Because this registration is SingleInstance, the handler, the HttpClient and the
                // proxy address are fixed once and shared for the container's lifetime, so a later
                // change to ProxyUrl is not picked up.
                var httpClient = new HttpClient(httpClientHandler);

                return new AntivirusProxyHealthCheckClient(httpClient, proxyHealthCheckOptions);
            })
           .AsImplementedInterfaces()
           .SingleInstance();
            
        RegisterProxyStatusChecks(builder);

        return builder;
    }


    private static void RegisterProxyStatusChecks(ContainerBuilder builder)
    {
        builder.RegisterType<ProxyConfigurationCheck>()
            .AsSelf();

        builder.RegisterType<ProxyHealthCheck>()
            .AsSelf();

        // The checks and this composite keep Autofac's default per-dependency lifetime, so each
        // resolution of IProxyStatusCheck builds a new composite with fresh checks; the singleton
        // reporter resolves it only once.
        builder.Register(ctx =>
            {
                var proxyConfigurationCheck = ctx.Resolve<ProxyConfigurationCheck>();
                var proxyHealthCheck = ctx.Resolve<ProxyHealthCheck>();

                return new CompositeProxyStatusCheck(proxyConfigurationCheck, proxyHealthCheck);
            })
           .As<IProxyStatusCheck>();
    }
}
