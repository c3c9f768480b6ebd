/*
 * Message asking listeners to show or hide the virus database and cloud protection view.
 */
namespace TelleRen.VirusDatabase.Messages;

public record ShowVirusDatabaseAndCloudProtectMessage
{
    public required bool ShouldShow { get; init; }
}
