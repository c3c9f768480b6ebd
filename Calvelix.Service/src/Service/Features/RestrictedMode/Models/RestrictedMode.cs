/*
 * Service model holding whether no-borders mode is enabled.
 */
namespace Calvelix.Service.Features.RestrictedMode.Models
{
    public record RestrictedMode
    {
        public required bool IsNoBordersEnabled { get; init; }
    }
}
