/*
 * An immutable holder for two strings. Both are set once in the constructor and exposed through
 * read-only properties, and nothing here checks them.
 */
namespace Calvelix.Domain.Wireguard
{
    public class KeyPair
    {
        private readonly string _publicKey;
        private readonly string _privateKey;

        public KeyPair(string publicKey, string privateKey)
        {
            _publicKey = publicKey;
            _privateKey = privateKey;
        }

        public string PublicKey => _publicKey;
        public string PrivateKey => _privateKey;
    }
}
