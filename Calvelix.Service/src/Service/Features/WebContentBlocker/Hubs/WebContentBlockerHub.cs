/*
 * Serves the web content blocker hub contract by turning each call into a MediatR command or query
 * and returning the handler's result, so the hub itself keeps no state and applies no logic.
 * Settings objects are unpacked field by field into the commands, and only the apply path carries
 * a two-factor code alongside them. Some methods await the dispatch while others hand back the
 * mediator's task directly; either way the caller sees completion and any fault when it awaits the
 * returned task.
 */
using FluentResults;
using MediatR;
using Calvelix.Service.Features.WebContentBlocker.Commands;
using Calvelix.Service.Features.WebContentBlocker.Queries;
using Calvelix.ServiceContracts.WebContentBlocker.Hubs;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Hubs;

public class WebContentBlockerHub : IWebContentBlockerHub
{
    private readonly IMediator _mediator;

    public WebContentBlockerHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task InitializeWebContentBlocker(WebContentBlockerSettings settings)
    {
        // Initialization copies the same four settings fields as the apply call below but sends no
        // code, so it goes through a separate command.
        await _mediator.Send(new InitializeWebContentBlockerCommand
        {
            DeviceName = settings.DeviceName,
            IsEnabled = settings.IsEnabled,
            IsProtected = settings.IsProtected,
            BlockedWebCategoryIds = settings.BlockedWebCategoryIds
        });
    }

    public async Task<WebContentBlockerSettings> GetWebContentBlockerSettings()
    {
        return await _mediator.Send(new GetWebContentBlockerSettingsQuery());
    }

    public async Task<WebContentBlockerState> GetWebContentBlockerState()
    {
        return await _mediator.Send(new WebContentBlockerStateQuery());
    }

    public Task RestartWebContentBlocker()
    {
        return _mediator.Send(new RestartWebContentBlockerCommand());
    }

    public Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories()
    {
        return _mediator.Send(new GetWebContentBlockerCategoriesQuery());
    }

    /// <summary>
    /// The code travels in the same command as the settings, so the apply handler receives both
    /// together; a null or empty code is forwarded unchanged.
    /// </summary>
    public Task ApplyWebContentBlockerSettings(WebContentBlockerSettings settings, string code)
    {
        return _mediator.Send(new ApplyWebContentBlockerSettingsCommand
        {
            DeviceName = settings.DeviceName,
            IsEnabled = settings.IsEnabled,
            IsProtected = settings.IsProtected,
            BlockedWebCategoryIds = settings.BlockedWebCategoryIds,
            Code = code
        });
    }

    public Task UpdateWebContentBlockerDeviceName(string deviceName)
    {
        return _mediator.Send(new UpdateWebContentBlockerDeviceNameCommand { DeviceName = deviceName });
    }

    public Task SyncWebContentBlockerCategories()
    {
        return _mediator.Send(new SyncWebContentBlockerCategoriesCommand());
    }

    public Task SyncWebContentBlockerSetting()
    {
        return _mediator.Send(new SyncWebContentBlockerSettingCommand());
    }

    public Task StopWebContentBlocker()
    {
        return _mediator.Send(new StopWebContentBlockerCommand());
    }
}
