/*
 * A thin WCF front end for kill switch and local network settings. A single shared instance serves
 * one call at a time and passes each request straight to the injected KillSwitch or LocalNetwork
 * object.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Calvelix.Service.Application;
using Calvelix.ServiceContracts.Settings;
using Calvelix.Service.Logging;

namespace Calvelix.Service.Settings
{
    [ServiceErrorHandler]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
    ConcurrencyMode = ConcurrencyMode.Single)]
    public class SettingsService : ISettingsService
    {
        private readonly KillSwitch _internetKillSwitchManager;
        private readonly LocalNetwork _localNetwork;

        public SettingsService(KillSwitch internetKillSwitchManager, LocalNetwork localNetwork)
        {
            _internetKillSwitchManager = internetKillSwitchManager;
            _localNetwork = localNetwork;
        }

        /// <summary>
        /// The underlying calls run synchronously, and each operation returns an already completed
        /// task, so an exception comes from the call itself rather than from awaiting the task.
        /// </summary>
        public Task DisableKillSwitch()
        {
            _internetKillSwitchManager.DisableKillSwitch();
            return Task.CompletedTask;
        }

        public Task EnableLocalNetwork()
        {
            _localNetwork.EnableLocalNetwork();
            return Task.CompletedTask;
        }

        public Task DisableLocalNetwork()
        {
            _localNetwork.DisableLocalNetwork();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Protocol and port are passed through unchanged, with no range check here.
        /// </summary>
        public Task EnableKillSwitch(int protocol, int shadowsocksPort)
        {
            _internetKillSwitchManager.EnableKillSwitch(protocol, shadowsocksPort);
            return Task.CompletedTask;
        }

        public Task<bool> IsKillSwitchEnabled()
        {
            return Task.FromResult(_internetKillSwitchManager.IsKillSwitchEnabled());
        }
    }
}
