/*
 * Builds dialog and view models through the Autofac component context, so the container supplies
 * their dependencies while callers can add extra constructor arguments. Each extra argument is
 * wrapped as a typed parameter keyed by its runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Caliburn.Micro;
using Calvelix.Dialogs;

namespace Calvelix.Application
{
    public class ViewModelProvider : IViewModelProvider
    {
        private readonly IComponentContext _context;

        public ViewModelProvider(IComponentContext context)
        {
            _context = context;
        }

        public T GetForDialog<T>() where T : DialogScreen
        {
            return _context.Resolve<T>();
        }

        public T GetForDialog<T>(params object[] parameters) where T : DialogScreen
        {
            // Builds the same typed parameters as AsTypedParameters, written inline.
            return _context.Resolve<T>(parameters.Select(parameter => new TypedParameter(parameter.GetType(), parameter)));
        }

        public T GetForView<T>() where T : Screen
        {
            return _context.Resolve<T>();
        }

        public T GetForView<T>(params object[] parameters) where T : Screen
        {
            return _context.Resolve<T>(AsTypedParameters(parameters));
        }

        public Screen GetForView(Type viewModelType, params object[] parameters)
        {
            // Resolve returns object. A resolved type that is not a Screen becomes null through
            // "as" and is reported as an InvalidCastException naming that type.
            return _context.Resolve(viewModelType, AsTypedParameters(parameters)) as Screen ?? throw new InvalidCastException(viewModelType.FullName + " does not implement " + typeof(Screen).FullName);
        }

        private static IEnumerable<TypedParameter> AsTypedParameters(object[] parameters)
        {
            // Each argument is keyed by its runtime type, so it fills only a constructor parameter
            // of exactly that type. For example, a string argument matches a string parameter but
            // not an object one. A null argument fails at GetType.
            return parameters.Select(parameter => new TypedParameter(parameter.GetType(), parameter));
        }
    }
}
