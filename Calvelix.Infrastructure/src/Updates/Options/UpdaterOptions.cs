/*
 * Options record whose section name equals its type name, carrying a required CI test flag.
 */
namespace Calvelix.Infrastructure.Updates.Options
{
    public record UpdaterOptions
    {
        public const string SectionName = nameof(UpdaterOptions);

        public required bool IsCiTest { get; init; }
    }
}
