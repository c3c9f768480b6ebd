/*
 * Error is set to -1, so Success is 0 and NothingToUpdate is 1.
 */
namespace Calvelix.AntivirusService.Contracts.Update.Models;

public enum UpdaterResult {
    Error = -1,
    Success,
    NothingToUpdate
}
