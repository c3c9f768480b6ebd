using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Protocol;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.SignalR.Executers;
using Calvelix.Communication.Internal.Server.SignalR.Protocols;

namespace Calvelix.Communication.Internal.Server.SignalR.Extensions;

public static class SignalRExtensions
{
    /// <summary>
    /// Adds the "Encryptedjson" protocol that the clients connect with. IAuthenticationService must
    /// be registered: it holds the keys each client's messages are decrypted with.
    /// </summary>
    public static ISignalRServerBuilder AddDecryptionJsonProtocol(this ISignalRServerBuilder builder)
    {
        builder.Services.AddSingleton<IHubProtocol>(s => new DecryptionProtocolDecorator(
            new JsonHubProtocol(s.GetRequiredService<IOptions<JsonHubProtocolOptions>>()),
            s.GetRequiredService<IAuthenticationService>()));

        return builder;
    }

    /// <summary>
    /// Adds the logical hubs and the executer that calls them.
    /// </summary>
    public static IServiceCollection AddHubs(this IServiceCollection services, Action<HubRegistrar> configure)
    {
        var registrar = new HubRegistrar(services);
        configure(registrar);

        services.AddSingleton(registrar);
        services.AddHttpContextAccessor();
        services.AddScoped<IHubMethodExecuter, HubMethodExecuter>();

        return services;
    }
}
