/*
 * Fluent builder that registers SignalR hub proxies with Autofac; the With methods return the
 * builder for chaining, and Register returns void, so it ends the chain.
 */
using Autofac;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;

namespace Calvelix.Application.Registration;

public interface IHubProxyRegistrationBuilder
{
    IHubProxyRegistrationBuilder WithLogging();
    IHubProxyRegistrationBuilder WithConnectionWait(TimeSpan waitTimeout);
    IHubProxyRegistrationBuilder WithProxy(Func<IHubProxy, IComponentContext, IHubProxy> decorate);
    void Register<TServer>(string proxyName);
    void Register<TServer, TClient>(string proxyName);
}
