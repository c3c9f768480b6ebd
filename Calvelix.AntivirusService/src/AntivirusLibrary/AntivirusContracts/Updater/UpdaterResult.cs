/*
 * Outcome of an update: -1 error, 0 success, 1 nothing to update.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts.Updater
{
    public enum UpdaterResult
    {
        Error = -1,
        Success = 0,
        NothingToUpdate = 1
    }
}
