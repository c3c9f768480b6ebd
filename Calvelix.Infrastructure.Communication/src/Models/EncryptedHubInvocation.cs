/*
 * Envelope read from the raw message: a public key and an encrypted payload string.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.Models {
    public class EncryptedHubInvocation {
        public string PublicKey { get; set; }
        public string Payload { get; set; }
    }
}
