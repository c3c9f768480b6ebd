/*
 * Carries the product names that WscAntivirusProductsProvider filters out, and the configuration
 * section name.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Antivirus.AntivirusProductDetection.Options;

public record AntivirusProductDetectionOptions
{
    public const string ConfigurationSection = "AntivirusProductDetection";

    public required IReadOnlyCollection<string> IgnoredProductNames { get; init; }
}
