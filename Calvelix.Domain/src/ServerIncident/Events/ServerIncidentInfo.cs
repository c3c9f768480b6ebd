/*
 * Server incident event that holds a plain status message, an optional version with links, and a
 * list of links.
 */
namespace Calvelix.Domain.ServerIncident.Events;

public record ServerIncidentInfo
{
    public required string StatusMessage { get; init; }

    public List<Uri> HttpLinks { get; init; } = [];

    public string? StatusMessageWithHttpLinks { get; init; }

    /// <summary>
    /// Returns the version with links when it is set, and otherwise the required plain message.
    /// </summary>
    public string GetAvailableStatusMessage() => StatusMessageWithHttpLinks ?? StatusMessage;
}
