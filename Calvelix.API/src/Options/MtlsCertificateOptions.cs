/*
 * Holds settings that name a certificate file and its secret.
 */
namespace Calvelix.API.Options;

public record MtlsCertificateOptions
{
    public required string CertificateFileName { get; init; }
    public required string Secret { get; init; }
}
