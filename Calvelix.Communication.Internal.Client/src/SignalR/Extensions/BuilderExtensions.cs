/*
 * Registers an encrypting JSON hub protocol as the singleton IHubProtocol on a SignalR builder.
 */
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Protocol;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Calvelix.Communication.Internal.Client.SignalR.Encryption;
using Calvelix.Communication.Internal.Client.SignalR.Protocols;

namespace Calvelix.Communication.Internal.Client.SignalR.Extensions;

public static class BuilderExtensions
{
    public static TBuilder AddEncryptionJsonProtocol<TBuilder>(this TBuilder builder, IProtocolEncryptionProvider protocolEncryptionProvider) where TBuilder : ISignalRBuilder
    {
        // The provider instance is captured here, so an encrypter set on it later is seen by the
        // protocol on every write.
        builder.Services.AddSingleton<IHubProtocol>(s => new EncryptionProtocolDecorator(new JsonHubProtocol(s.GetService<IOptions<JsonHubProtocolOptions>>()),protocolEncryptionProvider));

        // An empty Configure call still registers the options services, so the GetService call
        // above has JsonHubProtocolOptions to resolve.
        builder.Services.Configure<JsonHubProtocolOptions>(_ => { });

        return builder;
    }
}
