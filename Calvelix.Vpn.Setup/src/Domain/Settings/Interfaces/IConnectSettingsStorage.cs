/*
 * Declares split-tunneling storage: switching the feature on and off, adding or removing
 * UserApplication entries, and reading the state and list.
 */
using Calvelix.Domain.Features.SplitTunneling;
using System.Collections.Generic;
using System.Threading.Tasks;
using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IConnectSettingsStorage
    {
        /// <summary>
        /// IConnectServicesSettingsStorage declares an event with the same name and handler type,
        /// so a class implementing both can satisfy both with one event.
        /// </summary>
        event EventArgs.SplitTunnelingChangedEventHandler SplitTunnelingChanged;
        Task DisableSplitTunneling();
        Task EnableSplitTunneling();
        Task RemoveSplitTunnelingApp(UserApplication addedApp);
        Task RemoveAllSplitTunnelingApps();
        Task AddSplitTunnelingApps(List<UserApplication> addedApps);
        Task<bool> IsSplitTunnelingEnabled();
        Task<List<UserApplication>> GetSplitTunnelingApplications();
    }
}
