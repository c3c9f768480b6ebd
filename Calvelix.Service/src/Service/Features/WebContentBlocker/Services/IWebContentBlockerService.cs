/*
 * Contract for the web content blocker: listing its categories, reading the current settings,
 * applying new settings, and reacting to VPN state and protocol changes.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.Workflows.ApplySettingsWorkflows;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using WebContentBlockerSettings = Calvelix.Service.Features.WebContentBlocker.Models.WebContentBlockerSettings;

namespace Calvelix.Service.Features.WebContentBlocker.Services
{
    public interface IWebContentBlockerService
    {
        Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories();

        Task ApplySettings(ApplySettingsRequest request);

        Task ApplyVpnStateChanges(VpnState state, VpnProtocol protocol);

        Task<WebContentBlockerSettings> GetSettings();
    }
}
