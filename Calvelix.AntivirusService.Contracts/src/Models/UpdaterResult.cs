/*
 * Update outcome codes: Error is minus one, Success is zero, NothingToUpdate is one.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public enum UpdaterResult
    {
        Error = -1,
        Success = 0,
        NothingToUpdate = 1,
    }
}
