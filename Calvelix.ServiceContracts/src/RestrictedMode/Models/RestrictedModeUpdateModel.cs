/*
 * Immutable record holding a single required flag, IsNoBordersEnabled, that can be set only during
 * initialization.
 */
namespace Calvelix.ServiceContracts.RestrictedMode.Models;

public record RestrictedModeUpdateModel
{
    public required bool IsNoBordersEnabled { get; init; }
}
