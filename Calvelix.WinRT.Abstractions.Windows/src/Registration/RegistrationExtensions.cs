/*
 * Adds the fake API information and geolocator types to an Autofac container builder and returns
 * the same builder so calls can be chained.
 */
using Autofac;
using Calvelix.WinRT.Abstractions.WindowsSettings.LocationService;
using Calvelix.WinRT.Abstractions.WindowsSettings.WindowsApiInformation;

namespace Calvelix.WinRT.Abstractions.WindowsSettings.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterWindowsSettings(this ContainerBuilder builder)
    {
        // Registered only under its interfaces, so resolving the concrete type itself fails.
        builder.RegisterType<FakeApiInformationWrapper>()
               .AsImplementedInterfaces();

        // AsSelf also makes the concrete fake resolvable directly, besides through
        // IGeolocatorWrapper.
        builder.RegisterType<FakeGeolocatorWrapper>()
               .AsSelf()
               .AsImplementedInterfaces();

        return builder;
    }
}
