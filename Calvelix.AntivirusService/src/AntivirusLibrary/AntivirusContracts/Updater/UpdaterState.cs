/*
 * Two-valued flag telling whether an update is in progress.
 */
namespace Calvelix.AntivirusLibrary.AntivirusContracts.Updater
{
    public enum UpdaterState
    {
        NotUpdating,
        Updating
    }
}
