/*
 * Registers antivirus product detection with Autofac: one WscAntivirusProductsProvider serves
 * every IAntivirusProductsProvider request, and options bind from the "AntivirusProductDetection"
 * section.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Options;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;

namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Registration
{
    public static class RegistrationExtensions
    {
        public static void RegisterAntivirusProductDetection(this ContainerBuilder builder, IConfiguration configuration)
        {
            // SingleInstance makes the container build the provider once and share it across all
            // resolutions.
            builder.RegisterType<Providers.WscAntivirusProductsProvider>()
                .As<Providers.IAntivirusProductsProvider>()
                .SingleInstance();

            builder.RegisterOptions<AntivirusProductDetectionOptions>(configuration, "AntivirusProductDetection");
        }
    }
}
