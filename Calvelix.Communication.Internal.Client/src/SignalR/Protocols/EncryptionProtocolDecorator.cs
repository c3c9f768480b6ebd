/*
 * Wraps a SignalR hub protocol so that outgoing messages are encrypted. Incoming messages are
 * parsed by the inner protocol unchanged. Writing first serializes the message with the inner
 * protocol. It then encrypts those bytes with the encrypter currently held by the provider. The
 * result is written as a JSON object with the public key and payload, followed by the record
 * separator byte. An encrypter must be set on the provider before the first message is written, or
 * writing throws MissingProtocolEncrypter.
 */
using System;
using System.Buffers;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Protocol;
using Calvelix.Communication.Internal.Client.SignalR.Encryption;
using Calvelix.Communication.Internal.Client.SignalR.Models;
using Calvelix.Communication.Internal.Client.SignalR.Protocols.Exceptions;

namespace Calvelix.Communication.Internal.Client.SignalR.Protocols;

//https://github.com/dotnet/aspnetcore/blob/main/src/SignalR/common/Protocols.Json/src/Protocol/JsonHubProtocol.cs
public class EncryptionProtocolDecorator : IHubProtocol
{
    /// <summary>
    /// The ASCII record separator that SignalR's text protocols use to end each message.
    /// </summary>
    public const byte RecordSeparator = 0x1e;

    private readonly IProtocolEncryptionProvider _encryptionProvider;
    private readonly IHubProtocol _innerHubProtocol;

    public EncryptionProtocolDecorator(IHubProtocol innerHubProtocol,
        IProtocolEncryptionProvider encryptionProvider)
    {
        _innerHubProtocol = innerHubProtocol;
        _encryptionProvider = encryptionProvider;
    }

    public bool TryParseMessage(ref ReadOnlySequence<byte> input, IInvocationBinder binder,
        out HubMessage? message)
    {
        // Reading is passed straight through. This type does not decrypt incoming messages.
        return _innerHubProtocol.TryParseMessage(ref input, binder, out message);
    }

    public void WriteMessage(HubMessage message, IBufferWriter<byte> output)
    {
        var messageBytes = GetMessageBytes(message);

        output.Write(messageBytes.Span);
    }

    /// <summary>
    /// With the JSON protocol inside, whose name is "json", this gives "Encryptedjson".
    /// </summary>
    public string Name => "Encrypted" + _innerHubProtocol.Name;

    public int Version => _innerHubProtocol.Version;

    /// <summary>
    /// Always Text, because the output is JSON text whatever the inner protocol writes.
    /// </summary>
    public TransferFormat TransferFormat => TransferFormat.Text;

    public bool IsVersionSupported(int version)
    {
        return _innerHubProtocol.IsVersionSupported(version);
    }

    public static void WriteRecordSeparator(MemoryStream stream)
    {
        stream.WriteByte(RecordSeparator);
    }

    public ReadOnlyMemory<byte> GetMessageBytes(HubMessage message)
    {
        ReadOnlyMemory<byte> messageBytes = _innerHubProtocol.GetMessageBytes(message);

        return BuildEncryptedMessage(messageBytes);
    }

    private byte[] BuildEncryptedMessage(ReadOnlyMemory<byte> messageBytes)
    {
        // The encrypter is fetched on each message, so replacing it on the provider takes effect
        // from the next write.
        var connectionEncrypter = _encryptionProvider.GetEncrypter();

        if (connectionEncrypter is null)
            throw new MissingProtocolEncrypter();
        
        // The whole byte output of the inner protocol is encrypted as one block.
        var encryptedPayload = connectionEncrypter.Encrypt(messageBytes.ToArray());
        
        var encryptedMessage = new EncryptedMessage
        {
            PublicKey = connectionEncrypter.PublicKeyString,
            Payload = encryptedPayload
        };
        
        using var messageStream = new MemoryStream();

        // System.Text.Json writes the byte array Payload as a base64 string.
        JsonSerializer.Serialize(messageStream, encryptedMessage);
        
        // Each encrypted JSON object is framed by this separator so the reader can split messages.
        WriteRecordSeparator(messageStream);

        return messageStream.ToArray();
    }
}
