/*
 * Names the .pfx certificate files used for production and testing.
 */
namespace Calvelix.API.Constants;

public class BaseDomainCertificateFileNames
{
    public const string Production = "certificate.pfx";
    public const string Testing = "certificate-test.pfx";
}
