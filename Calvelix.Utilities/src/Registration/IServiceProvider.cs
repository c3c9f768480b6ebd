/*
 * Autofac-parameterised resolution; ResolveAs returns a TService instance typed as its base TAs.
 */
namespace Calvelix.Utilities.Registration;

using Autofac.Core;

public interface IServiceProvider
{
    TService Resolve<TService>(params Parameter[] parameters);

    TAs ResolveAs<TService, TAs>(params Parameter[] parameters)
        where TService : TAs;
}
