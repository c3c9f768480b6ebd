/*
 * Declares the connection-services settings contract. Seven events announce changes to user
 * locations, split tunneling, auto-connect, system guard, kill switch, language and experiments.
 * Alongside them sit methods that change those same settings. Nothing in the interface ties a
 * given method to a given event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Calvelix.Domain.Experiments.Models;

using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IConnectServicesSettingsStorage
    {
        event EventArgs.UserLocationsChangedEventHandler UserLocationsChanged;

        event EventArgs.SplitTunnelingChangedEventHandler SplitTunnelingChanged;

        event EventArgs.AutoConnectStatusChangeEventHandler AutoConnectStatusChange;

        event EventArgs.SystemGuardStatusChangeEventHandler SystemGuardStatusChange;

        event EventArgs.KillSwitchStatusChangedEventHandler KillSwitchStatusChanged;

        event EventArgs.LanguageChangedEventHandler LanguageChange;

        event EventArgs.ExperimentsChangedEventHandler ExperimentsChanged;

        Task UpdateExperiments(List<Experiment> userExperiments);

        /// <summary>
        /// DisableLogging is the only synchronous member here; every other method returns a Task.
        /// </summary>
        void DisableLogging();

        Task EnableKillSwitch();

        /// <summary>
        /// Named arguments must match each spelling exactly: isFailsafe here, isFailSafe on
        /// DisableSystemGuardAsync.
        /// </summary>
        Task DisableKillSwitch(bool isFailsafe = false);

        Task ChangeLanguage(string languageCode);

        Task AddUserLocation(Domain.Locations.Location location);

        Task RemoveLocation(Domain.Locations.Location location);

        Task EnableSystemGuardAsync();

        Task DisableSystemGuardAsync(bool isFailSafe = false);

        Task ChangeAutoConnectStatus(bool autoConnectIsActive);
    }
}
