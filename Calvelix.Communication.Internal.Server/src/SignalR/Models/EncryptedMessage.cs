namespace Calvelix.Communication.Internal.Server.SignalR.Models;

/// <summary>
/// The envelope the client's encryption protocol sends each hub message in: the sender's public
/// key and the message encrypted with the key shared at the pipe handshake.
/// </summary>
public class EncryptedMessage
{
    public string PublicKey { get; set; }

    public byte[] Payload { get; set; }
}
