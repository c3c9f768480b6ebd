using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using NLog;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.AntivirusService.Features.WebcamProtection.Options;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors.Models;
using TelleRen.DeviceCommunication.Webcam.Clients;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using Calvelix.Utilities;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.SystemProcesses;
using IMemoryCache = Calvelix.Utilities.Cache.IMemoryCache<Calvelix.AntivirusService.Features.WebcamProtection.Protectors.DriverWebcamAccessProtector>;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors;

/// <summary>
/// Contract of DriverWebcamAccessProtector, as its callers use it.
/// </summary>
public interface IWebcamAccessProtector
{
    event Action<StateChange> StateChanged;
    event Action<StateChangeFail> StateChangeFailed;
    event Action<AccessRequest> AccessRequested;
    event Action<AccessRequest> AccessRequestApproved;
    event Action<AccessRequest> AccessRequestBlocked;
    event Action AccessRequestCancelled;
    /// <summary>
    /// Changes only when a start, stop or reconnect succeeds.
    /// </summary>
    bool IsOn { get; }
    Task<bool> IsConnectionAvailable();
    /// <summary>
    /// appPath is matched to the pending request by path, ignoring case. Allowing also clears a
    /// remembered block.
    /// </summary>
    void SetAccess(string appPath, bool hasAccess);
    void RemoveAccessForApps(IEnumerable<string> appPaths);
    /// <summary>
    /// An empty list blocks every allowed request that needs approval.
    /// </summary>
    void KeepAccessForApps(IEnumerable<string> appPaths);
    /// <summary>
    /// Start, Stop and reconnects run one at a time.
    /// </summary>
    Task Start(ProtectionStatusChangeReason statusChangeReason);
    Task Stop(ProtectionStatusChangeReason statusChangeReason);
}
