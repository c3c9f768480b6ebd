/*
 * Adds an Autofac extension that registers the open generic GetFeatureWithConfigQueryHandler under
 * every interface it implements, then returns the builder for chaining.
 */
using Autofac;

using Calvelix.Service.Features.FeaturesAvailability.Queries.Handlers;

namespace Calvelix.Service.Features.FeaturesAvailability.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterFeaturesAvailability(this ContainerBuilder builder)
    {
        builder.RegisterGeneric(typeof(GetFeatureWithConfigQueryHandler<>)).AsImplementedInterfaces();

        return builder;
    }
}
