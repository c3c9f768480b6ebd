/*
 * Declares split-tunnelling persistence: enabled flags for app, reverse-app and IP modes, app
 * lists, website domains, alternative IPs, and a combined SplitTunnelingData read.
 */
using Calvelix.Domain.Features.SplitTunneling;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.Settings
{
    public interface ISplitTunnelingStorage
    {
        /// <summary>
        /// The six Save methods, and every Get method except GetAlternativeIps and
        /// GetSplitTunnelingData, share their signatures with ISettingsStorage. One class can
        /// therefore implement both interfaces with the same members.
        /// </summary>
        Task SaveAppSplitTunnelingEnabled(bool splitTunnelingEnabled);
        Task SaveReverseAppSplitTunnelingEnabled(bool splitTunnelingEnabled);
        Task SaveIpSplitTunnelingEnabled(bool ipSplitTunnelingEnabled);
        Task SaveSplitTunnelingApps(List<UserApplication> applications);
        Task SaveReverseSplitTunnelingApps(List<UserApplication> applications);
        Task SaveSplitTunnelingWebsites(List<string> domains);
        Task<bool> GetAppSplitTunnelingEnabled();
        Task<bool> GetReverseAppSplitTunnelingEnabled();
        Task<bool> GetIpSplitTunnelingEnabled();
        Task<List<UserApplication>> GetSplitTunnelingApplications();
        Task<List<UserApplication>> GetReverseSplitTunnelingApplications();
        Task<List<string>> GetAlternativeIps();
        Task<List<string>> GetSplitTunnelingWebsites();
        Task<SplitTunnelingData> GetSplitTunnelingData();
    }
}
