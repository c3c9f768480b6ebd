/*
 * Immutable message whose IsActive must be set at construction through the required init property.
 */
namespace TelleRen.Common.Badge.Messages;

public record AntivirusBadgeStatusChanged
{
    public required bool IsActive { get; init; }
}
