/*
 * Fetches the device's remote web-blocker config, saves a local placeholder record the first time
 * one arrives, and turns the fetched config into settings for the caller. A failed fetch whose
 * errors carry a 404 status publishes a remote-config-deleted event. The repository and the event
 * aggregator are used only from the fetch's success and failure branches.
 */
using System.Net;
using FluentResults;
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Utilities;
using Calvelix.API.Extensions;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.DataSync;

public class WebContentBlockerSettingsSynchronizer : IWebContentBlockerSettingsSynchronizer
{
    private readonly IWebContentBlockerDataSynchronizer _dataSynchronizer;
    private readonly Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.IWebContentBlockerRepository _webContentBlockerRepository;
    private readonly IEventAggregator _eventAggregator;

    public WebContentBlockerSettingsSynchronizer(IWebContentBlockerDataSynchronizer dataSynchronizer,
        Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker.IWebContentBlockerRepository webContentBlockerRepository,
        IEventAggregator eventAggregator, IMediator mediator)
    {
        _dataSynchronizer = dataSynchronizer;
        _webContentBlockerRepository = webContentBlockerRepository;
        _eventAggregator = eventAggregator;
    }
    
    /// <summary>
    /// The returned settings are mapped from the remote config, not from the local record that may
    /// have just been saved.
    /// </summary>
    public async Task<Result<WebContentBlockerSettings>> SyncDeviceConfig()
    {
        return await _dataSynchronizer.FetchDeviceConfig()
            .OnSuccessAsync(async config => await CreateInitialConfigIfNeeded(config))
            .OnFailureAsync(async (errors) =>
            {
                // Only a NotFound status counts as remote deletion, so other errors, such as
                // timeouts, publish nothing.
                if (errors.HasStatusCode(HttpStatusCode.NotFound))
                {
                    await NotifyRemoteConfigDelete();
                }
            })
            .MapAsync(config => WebContentBlockerSettingsMapper.MapToSettings(config));
    }

    /// <summary>
    /// An existing local record is left untouched, so a sync never overwrites local state. The new
    /// record copies only the three IDs from the remote config and starts disabled, unprotected, in
    /// state None, with no blocked categories.
    /// </summary>
    private async Task CreateInitialConfigIfNeeded(WebContentBlockerConfigData remoteConfigData)
    {
        var existingConfigData = await _webContentBlockerRepository.GetWebContentBlockerConfigData();
        if (existingConfigData != null)
        {
            return;
        }
        var zeroConfigData = new WebContentBlockerConfigData
        {
            DeviceId = remoteConfigData.DeviceId,
            DeviceConfigId = remoteConfigData.DeviceConfigId,
            UserDeviceId = remoteConfigData.UserDeviceId,
            DeviceName = string.Empty,
            IsEnabled = false, 
            IsProtected = false, 
            State = WebContentBlockerDeviceState.None, 
            BlockedWebCategoryIds = []
        };
        await _webContentBlockerRepository.SaveWebContentBlockerData(zeroConfigData);
    }

    private async Task NotifyRemoteConfigDelete()
    {
        await _eventAggregator.PublishAsync(new WebContentBlockerRemoteConfigDeleted());
    }
}
