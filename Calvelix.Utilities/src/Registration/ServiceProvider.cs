/*
 * Adapts an Autofac lifetime scope to this service-provider interface and passes resolution and
 * any constructor parameters to that scope. ResolveAs resolves the concrete TService and returns
 * it typed as its base TAs, which the generic constraint makes assignable.
 */
using System;
using Autofac;
using Autofac.Core;

namespace Calvelix.Utilities.Registration
{
    public class ServiceProvider : IServiceProvider
    {
        private readonly ILifetimeScope _lifetimeScope;

        public ServiceProvider(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public TService Resolve<TService>(params Parameter[] parameters)
        {
            return _lifetimeScope.Resolve<TService>(parameters);
        }

        public TAs ResolveAs<TService, TAs>(params Parameter[] parameters) where TService : TAs
        {
            return _lifetimeScope.Resolve<TService>(parameters);
        }
    }
}
