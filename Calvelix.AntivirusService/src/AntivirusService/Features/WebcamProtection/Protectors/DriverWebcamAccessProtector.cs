/*
 * Decides webcam access requests raised by a device client. Invalid requests are blocked and
 * requests that need no approval are approved. A request is also blocked if its process is on the
 * block list, meaning the cache holds that process's id under its path. All other requests are
 * stored by app path and raised as AccessRequested, and a caller answers them through SetAccess.
 * SetAccess approves or blocks through the client, and a block puts the process id on the block
 * list with sliding expiration tied to a shared cancellation token. Start, Stop and reconnection
 * all run through UpdateStatusAsync, which serializes them under an async lock and raises
 * StateChanged only when IsOn flips, or StateChangeFailed for other results.
 */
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

namespace Calvelix.AntivirusService.Features.WebcamProtection.Protectors
{
    public class DriverWebcamAccessProtector : IWebcamAccessProtector
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Device service name that StartDriverIfNeeded looks up and starts when it exists but is
        /// not running.
        /// </summary>
        private const string DriverName = "valvotor";

        private readonly WebcamProtectionOptions _options;
        private readonly IWebcamDeviceClient _webcamDeviceClient;
        private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;
        private readonly IWindowsServiceProvider _serviceProvider;
        private readonly IMemoryCache _memoryCache;
        /// <summary>
        /// Pending requests keyed case-insensitively by app path; a newer request from the same
        /// path overwrites the older one, so SetAccess can answer only the latest per path.
        /// </summary>
        private readonly ConcurrentDictionary<string, WebcamRequestContext> _webcamAccessRequestContexts;
        private readonly AsyncLock _lock = new();
        
        /// <summary>
        /// Every block-list entry is created with a change token over this source, so cancelling it
        /// expires all entries made while it was current.
        /// </summary>
        private CancellationTokenSource _blockedRequestsExpirationToken;

        public DriverWebcamAccessProtector(
            WebcamProtectionOptions options,
            IWebcamDeviceClient webcamDeviceClient,
            IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
            IMemoryCache memoryCache,
            IWindowsServiceProvider serviceProvider)
        {
            _options = options;
            _webcamDeviceClient = webcamDeviceClient;
            _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
            _serviceProvider = serviceProvider;
            _memoryCache = memoryCache;
            _webcamAccessRequestContexts = new ConcurrentDictionary<string, WebcamRequestContext>(StringComparer.InvariantCultureIgnoreCase);
            // Runs before the event subscriptions below, so TryAddBlockedProcessCacheEntry always
            // finds a token source to attach to.
            ResetBlockedRequestsExpirationToken();
            
            _webcamDeviceClient.AccessRequested += OnWebcamAccessRequested;
            _webcamDeviceClient.AccessRequestCancelled += OnAccessRequestCancelled;
            _webcamDeviceClient.UnexpectedlyDisconnected += OnUnexpectedlyDisconnected;
        }

        public event Action<StateChange> StateChanged;
        public event Action<StateChangeFail> StateChangeFailed;

        public event Action<AccessRequest> AccessRequested;
        public event Action<AccessRequest> AccessRequestApproved;
        public event Action<AccessRequest> AccessRequestBlocked;
        public event Action AccessRequestCancelled;

        public void Dispose()
        {
            _memoryCache?.Dispose();
            _blockedRequestsExpirationToken?.Dispose();
        }

        public bool IsOn { get; private set; }

        public async Task<bool> IsConnectionAvailable()
        {
            // Tries to bring the driver service up first, so the availability check is made
            // against a running driver where possible.
            await StartDriverIfNeeded();
            return _webcamDeviceClient.IsConnectionAvailable();
        }

        public void SetAccess(string appPath, bool hasAccess)
        {
            if (hasAccess)
            {
                // Allowing clears the block-list entry even when nothing is pending, so a later
                // request from that process is raised again instead of being auto-blocked.
                _memoryCache.Remove(GetBlockedProcessCacheKey(appPath));
                _logger.Info($"\"{appPath}\" removed from block list");
            }

            // TryRemove means each pending request is answered at most once; with no pending
            // context, only the block-list removal above takes effect.
            if (!_webcamAccessRequestContexts.TryRemove(appPath, out var requestContext))
            {
                _logger.Info($"No request context for \"{appPath}\" found");
                return;
            }

            var request = requestContext.Request;
            _logger.WebcamRequestInfo($"{(hasAccess ? "Allowing" : "Blocking")} access", request, appPath);
            if (!hasAccess)
            {
                // The block-list entry is written before the client blocks, so a repeated request
                // from the same process id is blocked in OnWebcamAccessRequested without being
                // raised again.
                TryAddBlockedProcessCacheEntry(requestContext);
                _webcamDeviceClient.BlockAccessForRequest(request.RequestId);
                
                InvokeAccessRequestBlocked(requestContext);
            }
            else
            {
                _webcamDeviceClient.ApproveAccessToRequest(request.RequestId);
                InvokeAccessRequestApproved(requestContext);
            }
        }

        public void RemoveAccessForApps(IEnumerable<string> appPaths)
        {
            // Case-insensitive to match the keys of the pending-request dictionary.
            var appPathsToBlock = new HashSet<string>(appPaths, StringComparer.InvariantCultureIgnoreCase);
            _logger.Info($"Removing access for: {Environment.NewLine}\t{string.Join(Environment.NewLine + "\t", appPathsToBlock)} apps");
            // Example: approved requests from "A.exe" and "B.exe" with appPaths ["a.exe"] block
            // only A; KeepAccessForApps with the same list blocks only B.
            BlockAccessForAllowedProcesses(p => appPathsToBlock.Contains(p.Path));
        }

        public void KeepAccessForApps(IEnumerable<string> appPaths)
        {
            var appPathsToAllow = new HashSet<string>(appPaths, StringComparer.InvariantCultureIgnoreCase);
            _logger.Info($"Keeping access for: {Environment.NewLine}\t{string.Join(Environment.NewLine + "\t", appPathsToAllow)} apps");
            BlockAccessForAllowedProcesses(p => !appPathsToAllow.Contains(p.Path));
        }

        public async Task Start(ProtectionStatusChangeReason statusChangeReason)
        {
            await UpdateStatusAsync(StartWebcamProtectionInternal, statusChangeReason);
        }

        public async Task Stop(ProtectionStatusChangeReason statusChangeReason)
        {
            await UpdateStatusAsync(StopWebcamProtectionInternal, statusChangeReason);
        }

        /// <summary>
        /// One entry per path, holding the last blocked process id; e.g. "C:\x.exe" gives
        /// "BlockedProcessId_C:\x.exe".
        /// </summary>
        public static string GetBlockedProcessCacheKey(string path) => $"BlockedProcessId_{path}";

        private void BlockAccessForAllowedProcesses(Func<ProcessDetails, bool> shouldBlock)
        {
            var currentContexts = _webcamDeviceClient.GetAllowedRequestContexts();
            if (!currentContexts.Any())
            {
                return;
            }

            // Only requests that needed approval are considered, so system requests approved in
            // OnWebcamAccessRequested are never revoked here.
            var requestIdsToBlock = currentContexts
                .Where(r =>  r.IsApprovalRequired && shouldBlock(r.RequestingProcess))
                .Select(p => p.Request.RequestId)
                .ToArray();
            
            // Both empty checks avoid calling the client with nothing to block.
            if (!requestIdsToBlock.Any())
            {
                return;
            }
                
            _webcamDeviceClient.BlockAccessForRequests(requestIdsToBlock);
        }

        private void OnWebcamAccessRequested(WebcamRequestContext context)
        {
            try
            {
                // Checks run in order: validity, then system approval, then the block list, and
                // only a request passing all three is raised to listeners.
                if (!context.IsValid)
                {
                    _logger.WebcamRequestInfo("Blocking invalid request", context.Request);
                    _webcamDeviceClient.BlockAccessForRequest(context.Request.RequestId);
                    return;
                }

                if (!context.IsApprovalRequired)
                {
                    _logger.WebcamRequestInfo("Approving access for system request", context.Request);
                    _webcamDeviceClient.ApproveAccessToRequest(context.Request.RequestId);
                    return;
                }

                var requestingProcess = context.RequestingProcess;
                // The block holds only for the same process id; e.g. cached 1200 blocks a request
                // from pid 1200, but pid 1300 at the same path is raised again.
                if (_memoryCache.TryGetValue(GetBlockedProcessCacheKey(requestingProcess.Path), out var blockedProcessId) &&
                    blockedProcessId is int blockedProcessIdInt && blockedProcessIdInt == requestingProcess.Id)
                {
                    _logger.WebcamRequestInfo("Blocking request access loop", context.Request, requestingProcess.Path);
                    _webcamDeviceClient.BlockAccessForRequest(context.Request.RequestId);
                    return;
                }

                // Overwrites any earlier pending context for this path.
                _webcamAccessRequestContexts[requestingProcess.Path] = context;
                _logger.WebcamRequestInfo("Got camera access request from", context.Request.ProcessId, context.Request.AccessId, requestingProcess.Path);
                InvokeAccessRequested(context);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so they do not propagate back into the
                // client's event raising.
                _logger.Error(ex, $"Error occurred on webcam requests callback");
            }
        }

        /// <summary>
        /// The pending context is left in the dictionary; it stays until SetAccess, Start or Stop
        /// removes it.
        /// </summary>
        private void OnAccessRequestCancelled(WebcamRequestContext _)
        {
            InvokeAccessRequestCancelled();
        }

        /// <summary>
        /// Event handlers must return void, so this is async void; routing through
        /// UpdateStatusAsync serializes the restart with Start and Stop. Unlike Start, it skips the
        /// driver and subscription checks and keeps pending contexts.
        /// </summary>
        private async void OnUnexpectedlyDisconnected()
        {
            await UpdateStatusAsync(() =>
            {
                _logger.Warn("Reconnecting webcam protection");
                var isStarted = _webcamDeviceClient.Start(_options.AccessRequestTimeout);
                if (!isStarted)
                {
                    _logger.Warn("Failed to reconnect webcam protection");
                }

                var statusUpdateResult = isStarted ? StatusUpdateResult.Started : StatusUpdateResult.FailedToStart;
                return Task.FromResult(statusUpdateResult);
            }, ProtectionStatusChangeReason.StatusChanged);
        }

        private async Task UpdateStatusAsync(Func<Task<StatusUpdateResult>> update, ProtectionStatusChangeReason statusChangeReason)
        {
            // Only one status update runs at a time, and wasOn is read inside the lock so it
            // reflects the state this update actually changes.
            using (await _lock.LockAsync())
            {
                var wasOn = IsOn;
                var result = await update.Invoke();

                // Any other result, such as FailedToStart or FailedExpiredSubscription, leaves
                // IsOn unchanged and reports the failure with the current state.
                if (result != StatusUpdateResult.Started && result != StatusUpdateResult.Stopped)
                {
                    InvokeStateChangeFailed(result);
                    return;
                }

                var isOn = result == StatusUpdateResult.Started;
                IsOn = isOn;
                // Example: Start while already on returns Started with wasOn and isOn both true,
                // so no StateChanged is raised.
                if (wasOn != isOn)
                {
                    InvokeStateChanged(statusChangeReason);
                }
            }
        }

        private async Task StartDriverIfNeeded()
        {
            var driver = _serviceProvider.GetDeviceService(DriverName);
            // A missing driver service is skipped and the client start is still attempted; the
            // wait is bounded by DriverStartUpTimeout with no cancellation.
            if (driver is not null && !driver.IsRunning)
            {
                driver.Start();
                await driver.WaitUntilRunningOrStopped(_options.DriverStartUpTimeout, default);
            }
        }

        private async Task<StatusUpdateResult> StartWebcamProtectionInternal()
        {
            _logger.Info("Starting webcam protection");
            // Pending requests and block-list entries are discarded before the subscription check,
            // so even a failed start drops them.
            _webcamAccessRequestContexts.Clear();
            ResetBlockedRequestsExpirationToken();

            if (await _subscriptionExpirationInfoProvider.IsExpired())
            {
                _logger.Info("Failed to start webcam protection, subscription is expired");
                return StatusUpdateResult.FailedExpiredSubscription;
            }

            await StartDriverIfNeeded();
            var isStarted = _webcamDeviceClient.Start(_options.AccessRequestTimeout);
            if (!isStarted)
            {
                _logger.Error("Failed to start webcam protection");
                return StatusUpdateResult.FailedToStart;
            }

            _logger.Info("Webcam protection successfully started");
            return StatusUpdateResult.Started;
        }

        private Task<StatusUpdateResult> StopWebcamProtectionInternal()
        {
            _logger.Info("Stopping webcam protection");

            // The block list and pending requests are dropped before the client stops, so stale
            // decisions do not carry over to the next start.
            ResetBlockedRequestsExpirationToken();
            _webcamAccessRequestContexts.Clear();
            _webcamDeviceClient.Stop();

            return Task.FromResult(StatusUpdateResult.Stopped);
        }
        
        private void TryAddBlockedProcessCacheEntry(WebcamRequestContext requestContext)
        {
            // Unknown apps get no block-list entry, so a repeated request from them is raised to
            // listeners again.
            if (requestContext.IsAppUnknown)
            {
                _logger.Info($"Requesting app is unkown, not added to block list");
                return;
            }

            var processDetails = requestContext.RequestingProcess;

            // With a sliding expiration, each lookup in OnWebcamAccessRequested extends the entry
            // by ProcessBlockingTimeout; the change token lets a reset expire it early.
            var cacheOptions = new MemoryCacheEntryOptions
            {
                SlidingExpiration = _options.ProcessBlockingTimeout,
                ExpirationTokens =
                {
                    new CancellationChangeToken(_blockedRequestsExpirationToken.Token)
                }
            };
            // The callback only logs why the block ended, whether by timeout, token cancellation
            // or replacement.
            cacheOptions.RegisterPostEvictionCallback((key, value, reason, _) =>
            {
                _logger.WebcamRequestInfo($"Process blocking expired because of {reason}", requestContext.Request, processDetails.Path);
            });

            _logger.WebcamRequestInfo($"Process added to block list", requestContext.Request, processDetails.Path);
            // The id is stored as int, which is what the pattern match in OnWebcamAccessRequested
            // expects; a later block for the same path replaces it.
            _memoryCache.Set(GetBlockedProcessCacheKey(processDetails.Path), processDetails.Id, cacheOptions);
        }

        private void ResetBlockedRequestsExpirationToken()
        {
            // Null on the first call from the constructor; afterwards it expires every entry tied
            // to the previous source before a fresh one is used.
            _blockedRequestsExpirationToken?.Cancel();
            _blockedRequestsExpirationToken = new CancellationTokenSource();
        }

        private void InvokeStateChanged(ProtectionStatusChangeReason statusChangeReason)
        {
            StateChanged?.Invoke(
                new StateChange {
                    IsOn = IsOn,
                    StatusChangeReason = statusChangeReason,
            });
        }
        
        private void InvokeStateChangeFailed(StatusUpdateResult reason)
        {
            // IsOn here is the state that the failed update left untouched.
            StateChangeFailed?.Invoke(new StateChangeFail(IsOn, reason));
        }
        
        private void InvokeAccessRequested(WebcamRequestContext requestContext)
        {
            AccessRequested?.Invoke(CreateAccessRequest(requestContext));
        }
        
        private void InvokeAccessRequestApproved(WebcamRequestContext requestContext)
        {
            AccessRequestApproved?.Invoke(CreateAccessRequest(requestContext));
        }
        
        private void InvokeAccessRequestBlocked(WebcamRequestContext requestContext)
        {
            AccessRequestBlocked?.Invoke(CreateAccessRequest(requestContext));
        }
        
        private void InvokeAccessRequestCancelled()
        {
            AccessRequestCancelled?.Invoke();
        }

        /// <summary>
        /// No request id is exposed, so listeners identify a request by its path, which is also the
        /// key SetAccess takes.
        /// </summary>
        private static AccessRequest CreateAccessRequest(WebcamRequestContext context) =>
            new(
                context.RequestingProcess.Path,
                context.RequestingProcess.CommandLine,
                context.IsAppUnknown);
    }
}
