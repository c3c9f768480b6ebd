/*
 * Options record with one required IsEnabled flag and a constant name string.
 */
namespace Calvelix.Features.WebContentBlocker.Options
{
    public record WebContentBlockerOptions
    {
        public const string WebContentBlockerOptionsName = "webContentBlockerOptions";

        public required bool IsEnabled { get; init; }
    }
}
