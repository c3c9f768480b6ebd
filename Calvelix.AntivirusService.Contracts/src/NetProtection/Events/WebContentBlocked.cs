using System.Text.Json.Serialization;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;

namespace Calvelix.AntivirusService.Contracts.NetProtection.Events;

/// <summary>
/// The url, process_id and process_path JSON names match FileBlocked's, so keep them in step when
/// renaming. Categories is required, but the type still allows an empty array.
/// </summary>
public record WebContentBlocked
{
    /// <summary>
    /// Gets URL of the blocked web content, e.g.: http://example.com/test.txt.
    /// </summary>
    [JsonPropertyName("url")]
    public required string Url { get; init; }

    /// <summary>
    /// Gets categories of the blocked web content.
    /// </summary>
    [JsonPropertyName("categories")]
    public required WebContentCategory[] Categories { get; init; }
    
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
