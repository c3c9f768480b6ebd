/*
 * Switches the host's dependency injection to Autofac and passes the Autofac container builder,
 * with the configuration, to ContainerConfig.ConfigureContainer for registrations. It returns the
 * same builder for chaining.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Configuration;

namespace Calvelix.AntivirusService.Configuration;

public static class HostConfig
{
    public static WebApplicationBuilder ConfigureHost(this WebApplicationBuilder builder, IConfiguration configuration)
    {
        builder.Host
            .UseServiceProviderFactory(new AutofacServiceProviderFactory())
            .ConfigureContainer<ContainerBuilder>((_, c) => ContainerConfig.ConfigureContainer(c, configuration));

        return builder;
    }
}
