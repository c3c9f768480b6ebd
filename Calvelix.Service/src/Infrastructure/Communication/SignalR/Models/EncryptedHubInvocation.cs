/*
 * Wire envelope pairing a public key with an encrypted request payload.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.Models
{
    public class EncryptedHubInvocation
    {
        public string PublicKey { get; set; }
        public string Payload { get; set; }
    }
}
