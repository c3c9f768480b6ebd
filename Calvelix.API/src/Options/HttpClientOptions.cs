/*
 * Settings bound from the "HttpClientOptions" section: a flag to use a proxy and the proxy URL.
 */
using JetBrains.Annotations;

namespace Calvelix.API.Options;

public record HttpClientOptions
{
    [UsedImplicitly]
    public const string SectionName = "HttpClientOptions";
    
    public required bool UseProxy { get; init; }
    public required string ProxyUrl { get; init; }
}
