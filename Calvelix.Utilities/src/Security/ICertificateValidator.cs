/*
 * Checks certificates, given either a file path or an already loaded X509Certificate.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Security;

public interface ICertificateValidator
{
    Task EnsureValid(string filePath);

    bool ValidateFile(string filePath);

    bool IsValid(X509Certificate certificate);
}
