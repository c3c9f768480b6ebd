namespace Calvelix.Domain.VPN;

/// <summary>
/// Possible VPN errors.
/// </summary>
public enum VpnError
{
    /// <summary>
    /// Authorization error.
    /// </summary>
    AuthorizationError,
    /// <summary>
    /// Certificate is missing.
    /// </summary>
    CertificateMissing,
    /// <summary>
    /// Default error.
    /// </summary>
    Other
}
