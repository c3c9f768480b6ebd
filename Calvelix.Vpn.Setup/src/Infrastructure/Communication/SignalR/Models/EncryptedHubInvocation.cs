namespace Calvelix.Infrastructure.Communication.SignalR.Models
{
    /// <summary>
    /// Represents an encrypted hub invocation.
    /// </summary>
    public class EncryptedHubInvocation
    {
        /// <summary>
        /// Gets or sets public key which is used to identify client on server side.
        /// </summary>
        public string PublicKey { get; set; }

        /// <summary>
        /// Gets or sets encrypted payload which should be actual hub invocation payload.
        /// </summary>
        public string Payload { get; set; }
    }
}
