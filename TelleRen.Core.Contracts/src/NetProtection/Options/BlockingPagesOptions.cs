/*
 * Immutable record of resource paths for blocking pages and their directory; every property is
 * required, so each one must be set when the record is created.
 */
namespace TelleRen.Core.Contracts.NetProtection.Options;

public record BlockingPagesOptions
{
    public required string FileDetectedBlockingPageResourcePath { get;
        init; }

    public required string AucCategoryDetectionBlockingPageResourcePath { get; init; }
    public required string BlacklistedBlockingPageResourcePath { get; init; }
    public required string BlockingPagesDirectory { get; init; }
}
