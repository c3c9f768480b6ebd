/*
 * Three error kinds numbered 0 to 2; zero, and so the default, is AuthorizationError.
 */
namespace Calvelix.Domain.VPN
{
    public enum VpnError
    {
        AuthorizationError = 0,
        CertificateMissing = 1,
        Other = 2
    }
}
