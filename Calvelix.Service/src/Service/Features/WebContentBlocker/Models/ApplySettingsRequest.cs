/*
 * Immutable request record that carries the WebContentBlockerSettings to apply, which must be set
 * at creation.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Models
{
    public record ApplySettingsRequest
    {
        public required WebContentBlockerSettings Settings { get; init; }
    }
}
