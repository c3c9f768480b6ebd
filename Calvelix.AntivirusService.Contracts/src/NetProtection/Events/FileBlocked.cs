using System.Text.Json.Serialization;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// Published when a download is blocked. The explicit snake_case JSON names fix the wire format, so
/// C# properties can be renamed freely but changing a JsonPropertyName breaks existing readers.
/// Every property is required, and deserializing JSON that lacks one throws.
/// </summary>
public record FileBlocked
{
    /// <summary>
    /// Gets URL of the file download, e.g.: http://example.com/test.txt.
    /// </summary>
    [JsonPropertyName("url")]
    public required string Url { get; init; }

    /// <summary>
    /// Gets file size in bytes.
    /// </summary>
    [JsonPropertyName("file_size")]
    public required ulong FileSize { get; init; }
    
    /// <summary>
    /// Gets detection name that was provided by anti-virus.
    /// </summary>
    [JsonPropertyName("detection_name")]
    public required string DetectionName { get; init; }

    /// <summary>
    /// Gets content type.
    /// </summary>
    [JsonPropertyName("content_type")]
    public required string ContentType { get; init; }
    
    /// <summary>
    /// Gets Process Id.
    /// </summary>
    [JsonPropertyName("process_id")]
    public required int ProcessId { get; init; }

    /// <summary>
    /// Gets normalized process path.
    /// </summary>
    [JsonPropertyName("process_path")]
    public required string ProcessPath { get; init; }
}
