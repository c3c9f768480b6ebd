/*
 * Certificate provider that always returns an empty byte array.
 */
namespace Calvelix.Utilities.Security
{
    public class EmptyCertificateProvider : IConnectionCertificateProvider
    {
        public byte[] GetCertificate()
        {
            return System.Array.Empty<byte>();
        }
    }
}
