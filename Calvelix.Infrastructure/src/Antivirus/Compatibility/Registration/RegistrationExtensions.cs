/*
 * Registers the compatibility checker with Autofac and picks the ARM64 or x64 strategy from the
 * process architecture at registration time.
 */
using Autofac;

using Calvelix.Utilities.Environments;
using Calvelix.Infrastructure.Antivirus.Compatibility.Strategies;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Compatibility.Registration
{
    public static class RegistrationExtensions
    {
        public static void RegisterCompatibility(this ContainerBuilder builder)
        {
            // Exactly one strategy is registered, so the checker always receives the one that
            // matches this architecture.
            if (EnvironmentWrapper.IsArm64)
            {
                builder.RegisterType<Arm64AntivirusCompatibilityCheckerStrategy>()
                    .As<IAntivirusCompatibilityCheckerStrategy>();
            }
            else
            {
                builder.RegisterType<X64AntivirusCompatibilityCheckerStrategy>()
                    .As<IAntivirusCompatibilityCheckerStrategy>();
            }

            // SingleInstance shares one checker, and with it the cached status, across the whole
            // container.
            builder.RegisterType<AntivirusCompatibilityChecker>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }
}
