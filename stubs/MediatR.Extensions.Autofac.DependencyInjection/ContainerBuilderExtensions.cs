// Stands in for MediatR.Extensions.Autofac.DependencyInjection (not served here): registers the
// mediator (IMediator, ISender, IPublisher) and every handler, behaviour and processor that the
// configured assemblies hold, resolved from the Autofac scope that resolves the mediator.
using Autofac;
using MediatR.Pipeline;

namespace MediatR.Extensions.Autofac.DependencyInjection;

public static class ContainerBuilderExtensions
{
    private static readonly Type[] HandlerTypes =
    {
        typeof(IRequestHandler<,>),
        typeof(IRequestHandler<>),
        typeof(INotificationHandler<>),
        typeof(IStreamRequestHandler<,>),
        typeof(IPipelineBehavior<,>),
        typeof(IStreamPipelineBehavior<,>),
        typeof(IRequestPreProcessor<>),
        typeof(IRequestPostProcessor<,>),
        typeof(IRequestExceptionHandler<,,>),
        typeof(IRequestExceptionAction<,>)
    };

    public static ContainerBuilder RegisterMediatR(this ContainerBuilder builder, MediatRConfiguration configuration)
    {
        builder.Register(context => new Mediator(new LifetimeScopeServiceProvider(context.Resolve<ILifetimeScope>())))
            .As<IMediator>()
            .As<ISender>()
            .As<IPublisher>()
            .InstancePerLifetimeScope();

        var assemblies = configuration.HandlersFromAssemblies.ToArray();
        foreach (var handlerType in HandlerTypes)
        {
            var registration = builder.RegisterAssemblyTypes(assemblies).AsClosedTypesOf(handlerType);
            if (configuration.RegistrationScope == RegistrationScope.Scoped)
            {
                registration.InstancePerLifetimeScope();
            }
        }

        if (configuration.RegisterOpenGenericHandlers)
        {
            var openGenericHandlers = assemblies
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: true })
                .Where(type => type.GetInterfaces().Any(IsHandlerInterface));
            foreach (var type in openGenericHandlers)
            {
                var registration = builder.RegisterGeneric(type).AsImplementedInterfaces();
                if (configuration.RegistrationScope == RegistrationScope.Scoped)
                {
                    registration.InstancePerLifetimeScope();
                }
            }
        }

        return builder;
    }

    private static bool IsHandlerInterface(Type type) =>
        type.IsGenericType && HandlerTypes.Contains(type.GetGenericTypeDefinition());

    /// <summary>The service provider MediatR resolves handlers from: the Autofac scope.</summary>
    private sealed class LifetimeScopeServiceProvider : IServiceProvider
    {
        private readonly ILifetimeScope _scope;

        public LifetimeScopeServiceProvider(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public object? GetService(Type serviceType) => _scope.ResolveOptional(serviceType);
    }
}
