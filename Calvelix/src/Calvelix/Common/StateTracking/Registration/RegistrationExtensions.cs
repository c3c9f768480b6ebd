/*
 * Registers a tracker as the single shared IStateTracker<TState>, resolvable only through that
 * interface.
 */
using Autofac;

namespace Calvelix.Common.StateTracking.Registration;

public static class RegistrationExtensions
{
    public static void RegisterStateTracker<TTracker, TState>(this ContainerBuilder builder) where TTracker : IStateTracker<TState> where TState : IState
    {
        builder.RegisterType<TTracker>().As<IStateTracker<TState>>().SingleInstance();
    }
}
