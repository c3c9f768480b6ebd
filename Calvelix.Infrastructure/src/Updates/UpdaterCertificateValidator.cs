/*
 * Adapts the general certificate validator to the interface the update library expects. Each
 * certificate is passed straight through, so updater checks and other checks give the same
 * validity decision for any certificate.
 */
using System.Security.Cryptography.X509Certificates;
using Calvelix.Update.Internals;
using Calvelix.Utilities.Security;
using ICertificateValidator = Calvelix.Update.Internals.ICertificateValidator;

namespace Calvelix.Infrastructure.Updates;

public class UpdaterCertificateValidator : ICertificateValidator
{
    private readonly Calvelix.Utilities.Security.ICertificateValidator _certificateValidator;

    public UpdaterCertificateValidator(Calvelix.Utilities.Security.ICertificateValidator certificateValidator)
    {
        _certificateValidator = certificateValidator;
    }

    public bool IsValid(X509Certificate certificate)
    {
        return _certificateValidator.IsValid(certificate);
    }
}
