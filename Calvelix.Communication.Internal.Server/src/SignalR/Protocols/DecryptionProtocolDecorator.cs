using System.Buffers;
using System.Text.Json;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Protocol;
using NLog;
using Calvelix.Communication.Internal.Server.Authentication;
using Calvelix.Communication.Internal.Server.SignalR.Models;

namespace Calvelix.Communication.Internal.Server.SignalR.Protocols;

/// <summary>
/// Server side of the client's EncryptionProtocolDecorator: each incoming frame is an envelope
/// decrypted with the key of the client that sent it, then read by the inner protocol. Outgoing
/// messages are written plain by the inner protocol.
/// </summary>
public class DecryptionProtocolDecorator : IHubProtocol
{
    private const byte RecordSeparator = 0x1e;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IHubProtocol _innerHubProtocol;
    private readonly IAuthenticationService _authenticationService;

    public DecryptionProtocolDecorator(IHubProtocol innerHubProtocol, IAuthenticationService authenticationService)
    {
        _innerHubProtocol = innerHubProtocol;
        _authenticationService = authenticationService;
    }

    /// <summary>
    /// The client names this protocol in its handshake.
    /// </summary>
    public string Name => "Encrypted" + _innerHubProtocol.Name;

    public int Version => _innerHubProtocol.Version;

    public TransferFormat TransferFormat => TransferFormat.Text;

    public bool IsVersionSupported(int version)
    {
        return _innerHubProtocol.IsVersionSupported(version);
    }

    public bool TryParseMessage(ref ReadOnlySequence<byte> input, IInvocationBinder binder, out HubMessage? message)
    {
        message = null;

        var separator = input.PositionOf(RecordSeparator);
        if (separator is null)
            return false;

        var envelope = input.Slice(0, separator.Value);
        input = input.Slice(input.GetPosition(1, separator.Value));

        try
        {
            // The decrypted bytes are one frame of the inner protocol, with its own separator.
            var decrypted = new ReadOnlySequence<byte>(Decrypt(envelope));

            return _innerHubProtocol.TryParseMessage(ref decrypted, binder, out message);
        }
        catch (Exception exception)
        {
            // The connection is closed; the client has to pass the pipe handshake again.
            _logger.Error(exception, "Hub message could not be decrypted");
            throw;
        }
    }

    public void WriteMessage(HubMessage message, IBufferWriter<byte> output)
    {
        _innerHubProtocol.WriteMessage(message, output);
    }

    public ReadOnlyMemory<byte> GetMessageBytes(HubMessage message)
    {
        return _innerHubProtocol.GetMessageBytes(message);
    }

    private byte[] Decrypt(ReadOnlySequence<byte> envelope)
    {
        var reader = new Utf8JsonReader(envelope);
        var encryptedMessage = JsonSerializer.Deserialize<EncryptedMessage>(ref reader)!;

        var authenticationContext = _authenticationService.GetAuthenticationContext(encryptedMessage.PublicKey)
            ?? throw new InvalidDataException("No client has passed the handshake with the message's public key");

        return authenticationContext.ConnectionEncrypter.Decrypt(encryptedMessage.Payload);
    }
}
