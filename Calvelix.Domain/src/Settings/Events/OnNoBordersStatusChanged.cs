/*
 * Record with one required IsOn flag; two instances are equal exactly when their flags match.
 */
namespace Calvelix.Domain.Settings.Events;

public record OnNoBordersStatusChanged
{
    public required bool IsOn { get; init; }
}
