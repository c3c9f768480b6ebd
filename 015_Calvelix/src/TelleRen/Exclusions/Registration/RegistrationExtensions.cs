using Autofac;
using TelleRen.Exclusions.Notifiers;

namespace TelleRen.Exclusions.Registration
{
    /// <summary>
    /// Autofac registration for the exclusion toast notifier.
    /// </summary>
    public static class RegistrationExtensions
    {
        public static void RegisterExclusions(this ContainerBuilder builder)
        {
            // Registered under its interfaces, so callers resolve IExclusionsToastNotifier rather
            // than the concrete type.
            builder.RegisterType<ExclusionsToastNotifier>().AsImplementedInterfaces();
        }
    }
}
