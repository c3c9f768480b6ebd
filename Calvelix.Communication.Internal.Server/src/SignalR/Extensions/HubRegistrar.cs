using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Calvelix.Communication.Internal.Server.SignalR.Extensions;

/// <summary>
/// The logical hubs, each under the name clients call it by.
/// </summary>
public class HubRegistrar
{
    private readonly IServiceCollection _services;
    private readonly Dictionary<string, Type> _hubTypes = new();

    public HubRegistrar(IServiceCollection services)
    {
        _services = services;
    }

    /// <summary>
    /// For a hub that is registered in the container already.
    /// </summary>
    public HubRegistrar RegisterHub<THub>(string name) where THub : class
    {
        _hubTypes[name] = typeof(THub);
        return this;
    }

    /// <summary>
    /// Also registers the hub, one instance a call, unless it is registered already.
    /// </summary>
    public HubRegistrar AddHub<THub>(string name) where THub : class
    {
        _services.TryAddTransient<THub>();
        return RegisterHub<THub>(name);
    }

    public Type? GetHubType(string name)
    {
        return name is not null && _hubTypes.TryGetValue(name, out var hubType) ? hubType : null;
    }
}
