namespace Calvelix.Utilities.Security;

public class EmptyCertificateProvider : IConnectionCertificateProvider
{
    /// <summary>
    /// Empty array rather than null, so callers can always check the length.
    /// </summary>
    public byte[] GetCertificate() => [];
}
