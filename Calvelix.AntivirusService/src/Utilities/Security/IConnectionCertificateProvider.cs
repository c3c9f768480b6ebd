/*
 * Supplies the connection certificate as raw bytes.
 */
namespace Calvelix.Utilities.Security
{
    public interface IConnectionCertificateProvider
    {
        byte[] GetCertificate();
    }
}
