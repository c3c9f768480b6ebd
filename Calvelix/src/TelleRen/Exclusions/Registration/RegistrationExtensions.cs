using Autofac;
using TelleRen.Exclusions.Notifiers;
using TelleRen.Exclusions.ViewModels;
using Calvelix.Common.Registration;

namespace TelleRen.Exclusions.Registration
{
    /// <summary>
    /// Autofac registration for the exclusion toast notifier and the exclusion settings screen.
    /// </summary>
    public static class RegistrationExtensions
    {
        public static void RegisterExclusions(this ContainerBuilder builder)
        {
            // Registered under its interfaces, so callers resolve IExclusionsToastNotifier rather
            // than the concrete type.
            builder.RegisterType<ExclusionsToastNotifier>().AsImplementedInterfaces();
            // Its exclusion list panel is activated and deactivated with it.
            builder.RegisterViewModel<ExclusionSettingsViewModel>();
        }
    }
}
