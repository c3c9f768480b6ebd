/*
 * Autofac registration helpers for Caliburn.Micro screens. RegisterViewModel registers T as itself
 * and hooks its activation. Each time Autofac creates an instance, every public instance property
 * whose declared type derives from AppScreen is read, and that child's activation and deactivation
 * are tied to the new instance. RegisterConductorViewModel builds on it, adding
 * MainConductorViewModelBase as a service and keeping one shared instance per container.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Caliburn.Micro;
using NLog;
using Calvelix.Application;
using Calvelix.Common.Routing.ViewModels;

namespace Calvelix.Common.Registration
{
    public static class RegistrationExtensions
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// RegisterViewModel already added AsSelf, so the conductor resolves both as T and as
        /// MainConductorViewModelBase, and SingleInstance makes both give the same object.
        /// </summary>
        public static IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterConductorViewModel<T>(this ContainerBuilder builder)
            where T : MainConductorViewModelBase
        {
            return builder
                .RegisterViewModel<T>()
                .As<MainConductorViewModelBase>()
                .SingleInstance();
        }
        
        public static IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterViewModel<T>(this ContainerBuilder builder)   
            where T : Screen
        {
            return builder
                .RegisterType<T>()
                .OnActivating(args =>
                {
                    // IsSubclassOf is strict, so a property typed exactly AppScreen is not picked
                    // up; the filter looks at the declared property type, not the runtime value.
                    var internalViewModelProperties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                        .Where(t => t.PropertyType.IsSubclassOf(typeof(AppScreen)));

                    foreach (var viewModelPropertyInfo in internalViewModelProperties)
                    {
                        var viewModelGetter = viewModelPropertyInfo.GetMethod;
                        if (viewModelGetter == null)
                        {
                            _logger.Warn($"Could not get method for {viewModelPropertyInfo.Name}");
                            continue;
                        }
                        
                        AppScreen viewModel = (AppScreen) viewModelGetter.Invoke(args.Instance, null);
                        viewModel.ActivateWith(args.Instance);
                        viewModel.DeactivateWith(args.Instance);
                    }
                })
                .AsSelf();
        }
    }
}
