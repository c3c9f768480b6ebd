/*
 * The wire shape of an encrypted hub message: a key string plus an encrypted payload.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Models;

public class EncryptedMessage
{
    public string PublicKey { get; set; }
        
    public byte[] Payload { get; set; }
}
