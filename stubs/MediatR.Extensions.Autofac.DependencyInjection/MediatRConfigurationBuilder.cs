// Stands in for MediatR.Extensions.Autofac.DependencyInjection (not served here): the fluent builder
// of the registration settings.
using System.Reflection;

namespace MediatR.Extensions.Autofac.DependencyInjection.Builder;

public sealed class MediatRConfigurationBuilder
{
    private readonly Assembly[] _assemblies;
    private RegistrationScope _registrationScope = RegistrationScope.Transient;
    private bool _registerOpenGenericHandlers;

    private MediatRConfigurationBuilder(Assembly[] assemblies)
    {
        _assemblies = assemblies;
    }

    public static MediatRConfigurationBuilder Create(params Assembly[] handlersFromAssemblies) => new(handlersFromAssemblies);

    public MediatRConfigurationBuilder WithRegistrationScope(RegistrationScope registrationScope)
    {
        _registrationScope = registrationScope;
        return this;
    }

    public MediatRConfigurationBuilder WithAllOpenGenericHandlerTypesRegistered()
    {
        _registerOpenGenericHandlers = true;
        return this;
    }

    public MediatRConfiguration Build() => new(_assemblies, _registrationScope, _registerOpenGenericHandlers);
}
