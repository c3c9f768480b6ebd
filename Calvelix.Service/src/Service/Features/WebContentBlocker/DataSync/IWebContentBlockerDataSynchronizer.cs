/*
 * Declares web content blocker sync operations for categories, device name, protection setting and
 * device state, plus a config fetch and data updates. Each returns a FluentResults Result, and
 * only FetchDeviceConfig carries a payload.
 */
using FluentResults;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;
using WebContentBlockerDeviceState = Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerDeviceState;
using WebContentBlockerSettings = Calvelix.Service.Features.WebContentBlocker.Models.WebContentBlockerSettings;

namespace Calvelix.Service.Features.WebContentBlocker.DataSync
{
    public interface IWebContentBlockerDataSynchronizer
    {
        Task<Result> InitializeDeviceConfigSync();

        Task<Result> SyncWebBlockerCategories();

        Task<Result> SyncUserDeviceName();

        Task<Result> SyncDeviceProtectionSetting();

        Task<Result> SyncDeviceState(WebContentBlockerDeviceState state);

        Task<Result<WebContentBlockerConfigData>> FetchDeviceConfig();

        Task<Result> SendUpdatedDeviceData(WebContentBlockerSettings settings, string code);

        Task<Result> UpdateUserDeviceName(string deviceName);
    }
}
