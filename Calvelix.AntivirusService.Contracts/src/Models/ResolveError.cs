/*
 * Reasons a threat could not be resolved; Unknown is the zero default.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum ResolveError
    {
        Unknown = 0,
        MissingDirectory,
    }
}
