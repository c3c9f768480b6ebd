/*
 * Immutable notification data; both description and tag must be set at creation.
 */
namespace Calvelix.Features.Diagnostics.Models;

public record SendDiagnosticsNotificationModel
{
    public required string Description { get; init; }
    public required string Tag { get; init; }
}
