/*
 * Message asking for the connection rating to be shown, with a display duration that may be null.
 */
namespace Calvelix.Vpn.Connection.Messages;

public record DisplayConnectionRatingRequested
{
    public required TimeSpan? DisplayDuration { get; init; }
}
