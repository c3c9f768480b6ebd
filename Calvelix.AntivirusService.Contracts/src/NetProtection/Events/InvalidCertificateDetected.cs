namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// Unlike its sibling events, this record has no JsonPropertyName attributes, so its serialized
/// names follow the C# names and serializer options.
/// </summary>
public record InvalidCertificateDetected
{
    /// <summary>
    /// Gets domain name.
    /// </summary>
    public required string CertificateDomain { get; init; }

    /// <summary>
    /// Gets thumbprint - unique certificate identifier.
    /// </summary>
    public required string CertificateThumbprint { get; init; }
    
    /// <summary>
    /// Gets Process Id.
    /// </summary>
    public required int ProcessId { get; init; }

    /// <summary>
    /// Gets normalized process path.
    /// </summary>
    public required string ProcessPath { get; init; }
}
