/*
 * A single sync call that returns WebContentBlockerSettings wrapped in a FluentResults Result.
 */
using FluentResults;
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.DataSync;

public interface IWebContentBlockerSettingsSynchronizer
{
    Task<Result<WebContentBlockerSettings>> SyncDeviceConfig();
}
