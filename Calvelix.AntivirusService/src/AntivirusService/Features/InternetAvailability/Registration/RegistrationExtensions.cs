/*
 * Registers internet availability checking. Options are bound from the "InternetAvailability"
 * configuration section, and the checker is registered under its interfaces as a single instance.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.AntivirusService.Features.InternetAvailability.Checkers;
using Calvelix.AntivirusService.Features.InternetAvailability.Options;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.InternetAvailability.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterInternetAvailabilityChecking(this ContainerBuilder builder, IConfiguration configuration)
    {
        // The checker's constructor takes these options, so they must be registered for it to
        // resolve.
        builder.RegisterOptions<InternetAvailabilityOptions>(configuration, "InternetAvailability");

        builder.RegisterType<InternetAvailabilityChecker>().AsImplementedInterfaces().SingleInstance();

        return builder;
    }
}
