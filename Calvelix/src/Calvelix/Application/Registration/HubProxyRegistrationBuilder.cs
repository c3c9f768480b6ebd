/*
 * Registers typed SignalR hub proxies in an Autofac container, each taken from a named hub
 * connection and wrapped in an optional chain of decorators. The builder is immutable: every With
 * method returns a new builder carrying the extra decorator, so callers must continue the chain
 * from the returned value. Decorators are applied at resolve time, when the proxy and the named
 * connection are taken from the container.
 */
using System;
using System.Linq;
using Autofac;
using Calvelix.Application.Registration;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.ServiceContracts.Common;

namespace Calvelix.Application.Registration;

public class HubProxyRegistrationBuilder : IHubProxyRegistrationBuilder
{
    private readonly ContainerBuilder _builder;
    private readonly string _hubConnectionName;
    /// <summary>
    /// Decorators are applied in order, so the first one added wraps the raw proxy and the last one
    /// is outermost: WithLogging().WithConnectionWait(t) yields a waitable proxy around a logging
    /// proxy.
    /// </summary>
    private readonly Func<IHubProxy, IComponentContext, IHubProxy>[] _proxyDecorators;

    public HubProxyRegistrationBuilder(ContainerBuilder builder, string hubConnectionName)
        : this(builder, hubConnectionName, Array.Empty<Func<IHubProxy, IComponentContext, IHubProxy>>())
    {
    }

    private HubProxyRegistrationBuilder(
        ContainerBuilder builder,
        string hubConnectionName,
        Func<IHubProxy, IComponentContext, IHubProxy>[] proxyDecorators)
    {
        _builder = builder;
        _hubConnectionName = hubConnectionName;
        _proxyDecorators = proxyDecorators;
    }

    public IHubProxyRegistrationBuilder WithLogging()
    {
        return AppendDecorator((hubProxy, _) => new LoggingHubProxy(hubProxy));
    }

    public IHubProxyRegistrationBuilder WithConnectionWait(TimeSpan waitTimeout)
    {
        return AppendDecorator((hubProxy, ctx) => new WaitableHubProxy(hubProxy, ResolveHubConnection(ctx), waitTimeout));
    }

    public IHubProxyRegistrationBuilder WithProxy(Func<IHubProxy, IComponentContext, IHubProxy> decorate)
    {
        return AppendDecorator(decorate);
    }

    public void Register<TServer>(string proxyName)
    {
        // Servers with no client callbacks use IEmptyHubClient as the client type.
        Register<TServer, IEmptyHubClient>(proxyName);
    }

    public void Register<TServer, TClient>(string proxyName)
    {
        // No lifetime is set, so under Autofac's default each resolution creates a fresh decorated
        // proxy.
        _builder.Register(CreateResultProxy)
            .As<IResultHubProxy<TServer, TClient>>();

        ResultHubProxy<TServer, TClient> CreateResultProxy(IComponentContext ctx)
        {
            var proxy = ResolveHubConnection(ctx).GetHubProxy(proxyName);
            proxy = CreateDecoratedProxy(proxy, ctx);

            return new ResultHubProxy<TServer, TClient>(new TypedHubProxy<TServer, TClient>(proxy));
        }
    }

    private IServiceHubConnection ResolveHubConnection(IComponentContext ctx)
    {
        return ctx.ResolveNamed<IServiceHubConnection>(_hubConnectionName);
    }

    private IHubProxy CreateDecoratedProxy(IHubProxy hubProxy, IComponentContext ctx)
    {
        foreach (var decorator in _proxyDecorators)
        {
            hubProxy = decorator(hubProxy, ctx);
        }

        return hubProxy;
    }

    private IHubProxyRegistrationBuilder AppendDecorator(Func<IHubProxy, IComponentContext, IHubProxy> decorate)
    {
        // Copies the array with the new decorator at the end, which leaves this builder and its
        // later registrations unaffected.
        return new HubProxyRegistrationBuilder(
            _builder,
            _hubConnectionName,
            _proxyDecorators.Append(decorate).ToArray());
    }
}
