using NLog;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.Contracts.Update;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ExternalDevices.Managers;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Options;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.Scanning.Starters;

/// <summary>
/// Contract of ScanStarter, as its callers use it.
/// </summary>
public interface IScanStarter
{
    Task StartAsync(ScanRequest request);
    Task StartAsync(Func<Task<ScanRequest>> getRequest);
    /// <summary>
    /// This is also true while initialization runs before the scan itself. The external-device
    /// notifier checks it so it stays quiet during that time.
    /// </summary>
    bool IsInitializationOrScanInProgress();
    Task Cancel(bool isCancelBySystem);
}
