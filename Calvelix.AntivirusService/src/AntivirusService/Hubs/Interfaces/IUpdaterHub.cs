/*
 * Two notifications from the updater: the result of an update, and the switch between updating and
 * not updating.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts.Updater;

namespace Calvelix.AntivirusService.Hubs.Interfaces
{
    public interface IUpdaterHub
    {
        void NotifyWithUpdateResult(UpdaterResult result);
        void NotifyWithUpdaterState(UpdaterState state);
    }
}
