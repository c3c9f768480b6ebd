// Stands in for MediatR.Extensions.Autofac.DependencyInjection (not served here): the settings that
// RegisterMediatR reads, built by MediatRConfigurationBuilder.
using System.Reflection;

namespace MediatR.Extensions.Autofac.DependencyInjection;

/// <summary>How long a handler instance lives.</summary>
public enum RegistrationScope
{
    Transient,
    Scoped
}

public sealed class MediatRConfiguration
{
    public MediatRConfiguration(IReadOnlyList<Assembly> handlersFromAssemblies, RegistrationScope registrationScope, bool registerOpenGenericHandlers)
    {
        HandlersFromAssemblies = handlersFromAssemblies;
        RegistrationScope = registrationScope;
        RegisterOpenGenericHandlers = registerOpenGenericHandlers;
    }

    public IReadOnlyList<Assembly> HandlersFromAssemblies { get; }

    public RegistrationScope RegistrationScope { get; }

    public bool RegisterOpenGenericHandlers { get; }
}
