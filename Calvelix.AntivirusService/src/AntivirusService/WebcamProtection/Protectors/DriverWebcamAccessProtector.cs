/*
 * Decides webcam access requests that a driver client raises: some are settled at once, and the
 * rest are held until an outside caller decides. OnOnAccessRequested blocks invalid requests and
 * approves system ones. It re-blocks a process denied recently, which is remembered in the memory
 * cache by path with its process id as the value. Any other request is parked in allowedRequests
 * by path and announced through AccessRequested. SetAccess later takes the parked request and
 * approves or blocks it. Start, Stop and the restart after an unexpected disconnect all run under
 * one async lock that turns their StatusUpdateResult into IsOn and the state events.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Clients;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using Calvelix.AntivirusService.Subscription;
using Calvelix.AntivirusService.WebcamProtection.Options;
using Calvelix.AntivirusService.WebcamProtection.Protectors.Contexts;
using Calvelix.AntivirusService.WebcamProtection.Protectors.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Cache;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.SystemProcesses;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StatusUpdateResult = Calvelix.AntivirusService.WebcamProtection.Protectors.Models.StatusUpdateResult;

namespace Calvelix.AntivirusService.WebcamProtection.Protectors
{
    public class DriverWebcamAccessProtector : IWebcamAccessProtector
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly WebcamProtectionOptions options;
        private readonly IWebcamDeviceClient webcamDeviceClient;
        private readonly IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider;
        private readonly IWindowsServiceProvider serviceProvider;
        private readonly IMemoryCache memoryCache;

        /// <summary>
        /// Holds requests still waiting for a decision, keyed case-insensitively by application
        /// path. A newer request from the same path overwrites the older one, so at most one
        /// request per path can be decided.
        /// </summary>
        private readonly ConcurrentDictionary<string, IRequestContext> allowedRequests;
        /// <summary>
        /// Serializes Start, Stop and the disconnect restart so two state updates never interleave
        /// their read of IsOn and their write of it.
        /// </summary>
        private readonly AsyncLock setAccessRequestLock = new AsyncLock();
        /// <summary>
        /// Every blocked-process cache entry carries a change token from this source. Cancelling
        /// the source expires all of those entries at once, and the source is replaced on each
        /// start and stop.
        /// </summary>
        private CancellationTokenSource cacheCancellationTokenSource;

        public DriverWebcamAccessProtector(WebcamProtectionOptions options,
            IWebcamDeviceClient webcamDeviceClient,
            IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
            IMemoryCache<DriverWebcamAccessProtector> memoryCache,
            IWindowsServiceProvider serviceProvider)
        {
            this.options = options;
            this.webcamDeviceClient = webcamDeviceClient;
            this.subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
            this.serviceProvider = serviceProvider;
            this.memoryCache = memoryCache;
            allowedRequests = new ConcurrentDictionary<string, IRequestContext>(StringComparer.InvariantCultureIgnoreCase);
            // Creates the first source before any entry can be cached. The null-conditional Cancel
            // in the reset method covers the field still being null here.
            ResetCacheCancellationTokenSource();

            // The handlers are attached once here, and nothing in this class detaches them.
            webcamDeviceClient.AccessRequested += OnOnAccessRequested;
            webcamDeviceClient.AccessRequestCancelled += OnOnAccessRequestCancelled;
            webcamDeviceClient.UnexpectedlyDisconnected += OnUnexpectedlyDisconnected;
        }

        public event Action<StateChange> StateChanged;
        public event Action<StateChangeFail> StateChangeFailed;
        public event Action<AccessRequest> AccessRequested;
        public event Action<AccessRequest> AccessRequestApproved;
        public event Action AccessRequestCancelled;

        public bool IsOn { get; private set; }

        public async Task Start()
        {
            await TryToUpdateProtectorStateSafely(InnerStart);
        }

        public async Task Stop()
        {
            await TryToUpdateProtectorStateSafely(InnerStop);
        }

        public async Task<bool> IsConnectionAvailable()
        {
            // Makes sure the driver's Windows service is running before the client is asked
            // whether it can connect.
            await StartComponentServices();
            return webcamDeviceClient.IsConnectionAvailable();
        }

        public void SetAccess(string appPath, bool hasAccess)
        {
            // A grant clears the remembered block for this path even when no request is pending.
            // This way the next request from that process is parked instead of being blocked
            // automatically.
            if (hasAccess)
            {
                memoryCache.Remove(GetBlockedProcessCacheKey(appPath));
                Logger.Info($"Removed '{appPath}' from recently blocked applications.");
            }

            // TryRemove makes each parked request decided only once. A repeated call for the same
            // path only logs and returns.
            if (!allowedRequests.TryRemove(appPath, out var requestContext))
            {
                Logger.Info($"There is no available webcam access requests for '{appPath}'.");
                return;
            }

            var driverRequest = requestContext.Request;
            
            Logger.WebcamRequestInfo($"{(hasAccess ? "Granted" : "Blocked")} webcam access", driverRequest, appPath);
            if (hasAccess)
            {
                webcamDeviceClient.ApproveAccessToRequest(driverRequest.RequestId);
                ProcessAccessApproved(requestContext);
            }
            else
            {
                // The process is cached as blocked before the driver is told to block the request.
                BlockProcessTemporarily(requestContext);
                webcamDeviceClient.BlockAccessForRequest(driverRequest.RequestId);
            }
        }

        public void RemoveAccessForApps(IEnumerable<string> appPaths)
        {
            // Matching is case-insensitive, so paths that differ only in letter case count as the
            // same application.
            var appPathsHashSet = new HashSet<string>(appPaths, StringComparer.InvariantCultureIgnoreCase);

            Logger.Info($"Cutting webcam access for these:{Environment.NewLine}{Environment.NewLine}"
                + $"{string.Join(Environment.NewLine + Environment.NewLine, appPathsHashSet)}"
                + $"{Environment.NewLine}");

            // Blocks already approved requests whose process path is in the list.
            BlockAccessForAllowedProcesses(pd => appPathsHashSet.Contains(pd.Path));
        }

        public void KeepAccessForApps(IEnumerable<string> appPaths)
        {
            var appPathsHashSet = new HashSet<string>(appPaths, StringComparer.InvariantCultureIgnoreCase);

            Logger.Info($"Keeping webcam access only for these:{Environment.NewLine}{Environment.NewLine}"
                + $"{string.Join(Environment.NewLine + Environment.NewLine, appPathsHashSet)}"
                + $"{Environment.NewLine}");

            // Inverse of RemoveAccessForApps. For example, given only A.exe, while approved
            // requests exist from A.exe and B.exe, only B.exe's request is blocked.
            BlockAccessForAllowedProcesses(pd => !appPathsHashSet.Contains(pd.Path));
        }

        private void BlockAccessForAllowedProcesses(Func<ProcessDetails, bool> appPathFilterPredicate)
        {
            // Reads the requests the driver currently allows, not the pending allowedRequests map.
            // An empty result ends the method before any filtering.
            var allowedRequestContexts = webcamDeviceClient.GetAllowedRequestContexts();
            if (!allowedRequestContexts.Any())
                return;

            var requestIds = allowedRequestContexts
                .Where(rc => rc is not SystemRequestContext && appPathFilterPredicate(rc.GetRequestingProcess()))
                .Select(rc => rc.Request.RequestId)
                .ToArray();

            if (!requestIds.Any())
                return;
            
            // All matching requests are blocked in one batched client call.
            webcamDeviceClient.BlockAccessForRequests(requestIds);
        }

        private void OnOnAccessRequested(IRequestContext requestContext)
        {
            // Any exception is logged and swallowed, so the event source is not disturbed. A
            // request that fails here is left undecided by this class.
            try
            {
                var driverRequest = requestContext.Request;
                
                // Invalid and system requests are settled before the requesting process is looked
                // up, and they never reach the cache check or the pending map.
                switch (requestContext)
                {
                    case InvalidRequestContext:
                        Logger.WebcamRequestInfo("Listener access request is invalid. Blocking access", driverRequest, null);
                        webcamDeviceClient.BlockAccessForRequest(requestContext.Request.RequestId);
                        return;
                    case SystemRequestContext:
                        Logger.WebcamRequestInfo("System access request is valid", requestContext.Request, null);
                        webcamDeviceClient.ApproveAccessToRequest(requestContext.Request.RequestId);
                        return;
                }

                var processDetails = requestContext.GetRequestingProcess();
                // A cache hit counts only when the stored process id equals the current one.
                // Example: if pid 1200 was blocked, a new request from pid 1200 on the same path
                // is blocked again. A relaunch with pid 1350 is parked instead.
                if (memoryCache.TryGetValue(GetBlockedProcessCacheKey(processDetails.Path), out var blockedProcessId)
                    && (int) blockedProcessId == processDetails.Id)
                {
                    Logger.WebcamRequestInfo(
                        $"Blocking after request from recently cut off application", driverRequest, processDetails.Path);
                    webcamDeviceClient.BlockAccessForRequest(requestContext.Request.RequestId);
                    return;
                }

                allowedRequests[processDetails.Path] = requestContext;

                Logger.WebcamRequestInfo("Process is requesting webcam access", requestContext.Request.ProcessId,
                    requestContext.Request.RequestId, processDetails.Path);
                ProcessAccessRequested(requestContext);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Something went wrong while trying to process webcam access request.");
            }
        }

        /// <summary>
        /// The cancelled context is not used and its pending entry is left in place. Subscribers
        /// only learn that some request was cancelled.
        /// </summary>
        private void OnOnAccessRequestCancelled(IRequestContext arg)
        {
            ProcessAccessRequestCancelled();
        }

        /// <summary>
        /// The handler is async void because it handles an event. It still goes through the shared
        /// lock, so a restart cannot overlap Start or Stop.
        /// </summary>
        private async void OnUnexpectedlyDisconnected()
        {
            await TryToUpdateProtectorStateSafely(InnerRestart);
        }
        
        private async Task TryToUpdateProtectorStateSafely(Func<Task<StatusUpdateResult>> stateUpdateMethod)
        {
            using (await setAccessRequestLock.LockAsync())
            {
                // The old state is read inside the lock, so it matches the state this update
                // replaces.
                var oldState = IsOn;

                var result = await stateUpdateMethod();

                // Any result other than Started or Stopped raises StateChangeFailed and leaves
                // IsOn unchanged.
                if (result != StatusUpdateResult.Stopped && result != StatusUpdateResult.Started)
                {
                    ProcessStateChangeFailed(result);
                    return;
                }

                var newState = result == StatusUpdateResult.Started;
                IsOn = newState;

                // StateChanged fires only when the value flips. For example, Start while already
                // on returns Started but raises nothing.
                if (oldState != newState)
                    ProcessStateChanged();
            }
        }

        private async Task<StatusUpdateResult> InnerStart()
        {
            Logger.Info("Starting");

            // The pending requests are cleared and the blocked-process memory is dropped before
            // the subscription check. Because of this, even a start that fails loses them.
            allowedRequests.Clear();
            ResetCacheCancellationTokenSource();

            // An expired subscription returns before the driver service or the client is touched.
            if (await subscriptionExpirationInfoProvider.IsExpired())
            {
                Logger.Info("Could not start because subscription is either inactive or expired.");
                return StatusUpdateResult.FailedExpiredSubscription;
            }
            
            await StartComponentServices();

            if (!webcamDeviceClient.Start(options.AccessRequestTimeout))
            {
                Logger.Error("Failed to start driver client.");
                return StatusUpdateResult.FailedToStart;
            }

            Logger.Info("Started");
            return StatusUpdateResult.Started;
        }

        private Task<StatusUpdateResult> InnerStop()
        {
            Logger.Info("Stopping");

            allowedRequests.Clear();
            ResetCacheCancellationTokenSource();

            // Stop reports Stopped whatever the client does, so it never produces
            // StateChangeFailed.
            webcamDeviceClient.Stop();

            return Task.FromResult(StatusUpdateResult.Stopped);
        }

        private Task<StatusUpdateResult> InnerRestart()
        {
            Logger.Warn("Driver client disconnected unexpectedly. Restarting");

            // Unlike InnerStart, this keeps the pending requests and the blocked-process cache,
            // and it skips the subscription and service checks.
            var isStarted = webcamDeviceClient.Start(options.AccessRequestTimeout);
            if (!isStarted)
                Logger.Warn("Failed to restart driver client.");

            // A failed restart maps to Stopped rather than to a failure result. The protector then
            // reads as switched off, and StateChanged fires if it was on.
            return Task.FromResult(isStarted ? StatusUpdateResult.Started : StatusUpdateResult.Stopped);
        }

        private async Task StartComponentServices()
        {
            // A missing service is skipped. A service that is already running is left as it is.
            var driverService = serviceProvider.GetDeviceService("WebcamProtectionDriver");
            if (driverService != null && !driverService.IsRunning)
            {
                driverService.Start();
                // Waits up to DriverStartUpTimeout for the service to settle as running or
                // stopped. Which of the two it reached is not checked here.
                await driverService.WaitUntilRunningOrStopped(options.DriverStartUpTimeout);
            }
        }

        private void BlockProcessTemporarily(IRequestContext requestContext)
        {
            // Frame server requests return before any cache entry is made, so a later request from
            // that process is not auto-blocked.
            if (requestContext.IsRequestedByFrameServer)
            {
                Logger.Info("Request was made by the frame server, so no process is remembered as blocked.");
                return;
            }

            var processDetails = requestContext.GetRequestingProcess();
            var cacheEntryOptions = new MemoryCacheEntryOptions
            {
                SlidingExpiration = options.ProcessBlockingTimeout
            };
            // Ties the entry to the current token source, so the next start or stop forgets it.
            cacheEntryOptions.ExpirationTokens.Add(new CancellationChangeToken(cacheCancellationTokenSource.Token));
            // Logs the eviction reason when the entry leaves the cache, for example expiry,
            // removal or token cancellation.
            cacheEntryOptions.RegisterPostEvictionCallback((key, value, reason, state) =>
                Logger.WebcamRequestInfo(string.Format("Blocked process forgotten, reason: {0}", reason),
                    requestContext.Request, processDetails.Path));

            Logger.WebcamRequestInfo("Remembering blocked process", requestContext.Request, processDetails.Path);
            // Set replaces any earlier entry for the path, so only the most recently blocked
            // process id is matched.
            memoryCache.Set(GetBlockedProcessCacheKey(processDetails.Path), processDetails.Id, cacheEntryOptions);
        }

        private void ResetCacheCancellationTokenSource()
        {
            // Cancelling the old source expires every entry registered with its token. New entries
            // then use the fresh source.
            cacheCancellationTokenSource?.Cancel();
            cacheCancellationTokenSource = new CancellationTokenSource();
        }

        private void ProcessStateChanged()
        {
            StateChanged?.Invoke(new StateChange(IsOn));
        }

        private void ProcessStateChangeFailed(StatusUpdateResult statusUpdateResult)
        {
            StateChangeFailed?.Invoke(new StateChangeFail(IsOn, statusUpdateResult));
        }

        private void ProcessAccessRequested(IRequestContext requestContext)
        {
            AccessRequested?.Invoke(CreateAccessRequest(requestContext));
        }

        private void ProcessAccessApproved(IRequestContext requestContext)
        {
            AccessRequestApproved?.Invoke(CreateAccessRequest(requestContext));
        }

        private void ProcessAccessRequestCancelled()
        {
            AccessRequestCancelled?.Invoke();
        }

        private static AccessRequest CreateAccessRequest(IRequestContext requestContext)
        {
            // Calls GetRequestingProcess again, once for each event raised.
            return new AccessRequest(
                requestContext.GetRequestingProcess().Path,
                requestContext.IsRequestedByServiceHost,
                requestContext.IsRequestedByFrameServer);
        }

        /// <summary>
        /// Public and static so that other code can build the same cache key for a path.
        /// </summary>
        public static string GetBlockedProcessCacheKey(string path)
        {
            return "protector_blocked_" + path;
        }
    }
}
