/*
 * Adds everything the Search feature needs to an Autofac builder. It binds SearchOptions from the
 * configuration section named "SearchOptions", then registers the paywall, the search screen and
 * the conductor that chooses between them. It returns the same builder so calls can be chained.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Common.Registration;
using Calvelix.Features.Search.Options;
using Calvelix.Features.Search.Paywall.ViewModels;
using Calvelix.Features.Search.ViewModels;

namespace Calvelix.Features.Search.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterSearch(this ContainerBuilder builder, IConfiguration configuration)
    {
        Calvelix.Utilities.RegistrationExtensions.RegisterOptions<SearchOptions>(builder, configuration, "SearchOptions");
        builder.RegisterViewModel<SearchPaywallViewModel>();
        builder.RegisterViewModel<CalvelixSearchViewModel>();
        builder.RegisterConductorViewModel<SearchConductorViewModel>();

        return builder;
    }
}
