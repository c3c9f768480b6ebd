/*
 * Kind of resolution: removing threats, which is the default, or restoring them.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum ResolveType
    {
        Remove = 0,
        Restore,
    }
}
