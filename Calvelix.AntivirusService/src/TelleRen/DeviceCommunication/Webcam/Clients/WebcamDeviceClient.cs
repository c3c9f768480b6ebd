/*
 * Mediates webcam access requests reported by a driver: after authenticating, it opens a driver
 * handle and starts a long-running background loop. The loop waits for the driver's request list
 * to change, acknowledges new requests, raises AccessRequested for each waiting one and blocks it
 * if no answer arrives within the timeout. Callers answer through ApproveAccessToRequest or
 * BlockAccessForRequest, which write the status back to the driver and wake the loop. One lock
 * guards the handle and every read-modify-write of the driver's request list, an auto-reset event
 * carries user answers, and a cancellation token source ends the loop; Stop uses all three.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.DeviceCommunication.Webcam.Authentication;
using TelleRen.DeviceCommunication.Webcam.Clients.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Handles;
using Calvelix.Utilities;

namespace TelleRen.DeviceCommunication.Webcam.Clients
{
    public class WebcamDeviceClient : IWebcamDeviceClient
    {
        private readonly IWebcamDriverControl driverControl;
        private readonly IAuthenticator authenticator;
        private readonly ContextCollection contexts;
        /// <summary>
        /// Auto-reset, so one Set releases one WaitOne in HandleWaitingRequests and then clears
        /// itself; a Set with no waiter stays signalled until the Reset done before each wait.
        /// </summary>
        private readonly AutoResetEvent userResponseEvent = new AutoResetEvent(false);
        private readonly object syncRoot = new object();
        /// <summary>
        /// Replaced by a fresh source on each Start; the loop reads its token, and Stop cancels it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Holds EmptyFileHandle.Value when there is no connection; Start replaces it and
        /// CloseConnection resets it.
        /// </summary>
        private IFileHandle fileHandle;

        public event Action<IRequestContext> AccessRequested;

        public event Action<IRequestContext> AccessRequestCancelled;

        public event Action UnexpectedlyDisconnected;

        public WebcamDeviceClient(
            IWebcamDriverControl driverControl,
            IAuthenticator authenticator,
            IRequestContextFactory requestContextFactory)
        {
            this.fileHandle = EmptyFileHandle.Value;
            // Every driver call made by this class goes through the decorator rather than the
            // passed-in control.
            this.driverControl = new CancelWaitDriverDecorator(driverControl);
            this.authenticator = authenticator;
            this.contexts = new ContextCollection(requestContextFactory);
            this.cancellationTokenSource = CreateCancelledTokenSource();
        }

        /// <summary>
        /// A live connection returns true without authenticating; otherwise a probe handle is
        /// created and closed again in finally. The local variable shadows the field, so the
        /// finally block closes only the probe, never the live handle. Any exception, including
        /// failed authentication, yields false.
        /// </summary>
        public bool IsConnectionAvailable()
        {
            lock (this.syncRoot)
            {
                Logger.Info("IsConnectionAvailable begin");
                IFileHandle fileHandle = null;
                try
                {
                    if (this.fileHandle.IsConnected)
                    {
                        Logger.Info("Existing connection available");

                        return true;
                    }

                    this.EnsureAuthenticated();
                    fileHandle = this.driverControl.Create();
                    Logger.Info($"IsConnectionAvailable - {fileHandle.IsConnected}");

                    return fileHandle.IsConnected;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "IsConnectionAvailable error");

                    return false;
                }
                finally
                {
                    fileHandle?.TryClose();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as the loop is scheduled, not when a request arrives, and also
        /// returns true without restarting when already connected.
        /// </summary>
        public bool Start(TimeSpan accessTimeout)
        {
            lock (this.syncRoot)
            {
                try
                {
                    if (this.fileHandle.IsConnected)
                    {
                        return true;
                    }

                    // The new token source must exist before the loop starts, and the event reset
                    // drops any signal left from an earlier Stop or answer.
                    this.cancellationTokenSource = new CancellationTokenSource();
                    this.userResponseEvent.Reset();
                    this.EnsureAuthenticated();
                    this.fileHandle = this.driverControl.Create();
                    this.fileHandle.EnsureOpenedHandle();
                    this.WaitForDeviceAccessRequests(this.fileHandle, accessTimeout);

                    return true;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "Start client error");
                    this.fileHandle.TryClose();

                    return false;
                }
            }
        }

        /// <summary>
        /// Cancelling first means the waiter woken by Set sees cancellation, reports
        /// AccessRequestCancelled and ends instead of treating the wake as a user answer; closing
        /// then cancels driver I/O so a pending WaitForRequestChanges can return.
        /// </summary>
        public void Stop()
        {
            lock (this.syncRoot)
            {
                this.cancellationTokenSource.Cancel();
                this.userResponseEvent.Set();
                this.CloseConnection();
            }
        }

        /// <summary>
        /// Only requests the driver already marks as allowed are returned, each mapped to its
        /// context through the shared collection.
        /// </summary>
        public IRequestContext[] GetAllowedRequestContexts()
        {
            lock (this.syncRoot)
            {
                return this.driverControl.GetRequests(this.fileHandle)
                    .Where(_ => _.Status == EValvotorAccessStatus.AccessAllowed).ToArray()
                    .Select(this.contexts.GetOrCreate)
                    .ToArray();
            }
        }

        /// <summary>
        /// Not locked itself; SetAccessStatus takes the lock, then Set releases the loop's wait.
        /// The event is signalled even when the id is not found, which still lets the loop move on.
        /// </summary>
        public void ApproveAccessToRequest(ulong requestId)
        {
            this.SetAccessStatus(requestId, EValvotorAccessStatus.AccessAllowed);
            this.userResponseEvent.Set();
        }

        public void BlockAccessForRequest(ulong requestId)
        {
            this.SetAccessStatus(requestId, EValvotorAccessStatus.AccessBlocked);
            this.userResponseEvent.Set();
        }

        /// <summary>
        /// All matching ids are blocked in one driver write; ids not present are ignored, and
        /// nothing is written when none match. The event is not signalled, so a request the loop is
        /// waiting on stays pending until its timeout, when the loop blocks it again and raises
        /// AccessRequestCancelled.
        /// </summary>
        public void BlockAccessForRequests(ulong[] requestIds)
        {
            lock (this.syncRoot)
            {
                var requests = this.driverControl.GetRequests(this.fileHandle);
                var awaitingRequests = requests.Where(_ => requestIds.Contains(_.RequestId)).ToArray();
                if (!awaitingRequests.Any())
                    return;

                awaitingRequests.ForEach(_ => _.Status = EValvotorAccessStatus.AccessBlocked);
                this.driverControl.SetRequests(this.fileHandle, requests);
            }
        }

        private void WaitForDeviceAccessRequests(IFileHandle handle, TimeSpan accessTimeout)
        {
            Logger.Info("WaitForDeviceAccessRequests start");
            // LongRunning suits a loop that blocks on driver and event waits; the task is not
            // awaited, and errors are handled inside HandleAllRequests.
            Task.Factory.StartNew(() => this.HandleRequestsLoop(handle, accessTimeout, this.cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
        }

        private void HandleRequestsLoop(IFileHandle handle, TimeSpan accessTimeout, CancellationToken cancellationToken)
        {
            Logger.Info("HandleAllRequests");
            // Runs until the token is cancelled or a pass returns false.
            while (!cancellationToken.IsCancellationRequested && this.HandleAllRequests(handle, accessTimeout, cancellationToken))
            {
            }

            lock (this.syncRoot)
            {
                // Callbacks might call the Stop() method, which will close the connection themselves, so we should clear it only if needed
                if (ReferenceEquals(this.fileHandle, handle) && this.fileHandle.IsConnected)
                {
                    this.CloseConnection();
                }
            }

            // The event is raised outside the lock and only when the loop ended without Stop.
            if (!cancellationToken.IsCancellationRequested)
            {
                this.OnUnexpectedlyDisconnected();
            }

            Logger.Info("WaitForDeviceAccessRequests end");
        }

        /// <summary>
        /// True continues the loop and false ends it. A WaitInterrupted counts as another pass;
        /// cancellation and all other errors end the loop.
        /// </summary>
        private bool HandleAllRequests(IFileHandle handle, TimeSpan accessTimeout, CancellationToken cancellationToken)
        {
            try
            {
                // Order: prune decided requests, block until the driver reports a change, verify
                // the handle and token, acknowledge new requests, then ask about waiting ones.
                this.RemoveOutdatedRequests();
                this.WaitForRequestChanges(handle);
                EnsureCanContinue(handle, cancellationToken);
                this.AcknowledgeNewRequests(handle);
                this.HandleWaitingRequests(handle, accessTimeout, cancellationToken);

                return true;
            }
            catch (WaitInterrupted)
            {
                Logger.Info("Wait was interrupted");

                return true;
            }
            catch (CancelHandlingException)
            {
                Logger.Info("OnReceiveDriverRequests cancelled");

                return false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Handling error");

                return false;
            }
        }

        /// <summary>
        /// For each device, keeps only the highest-numbered allowed or blocked request. Example:
        /// device A with allowed 3 and 7 and blocked 5 keeps 7 and removes 3 and 5 from the driver
        /// and from the contexts. Requests in any other status are untouched.
        /// </summary>
        private void RemoveOutdatedRequests()
        {
            lock (this.syncRoot)
            {
                var requests = this.driverControl.GetRequests(this.fileHandle);
                var outdatedRequestIds = requests
                    .Where(_ =>
                        _.Status == EValvotorAccessStatus.AccessAllowed ||
                        _.Status == EValvotorAccessStatus.AccessBlocked)
                    .GroupBy(_ => _.DeviceId)
                    .Select(group => group.OrderByDescending(_ => _.RequestId).Skip(1))
                    .SelectMany(_ => _)
                    .Select(_ => _.RequestId)
                    .ToArray();
                if (!outdatedRequestIds.Any())
                {
                    return;
                }

                var remainingRequests = requests.Where(_ => !outdatedRequestIds.Contains(_.RequestId)).ToArray();
                Logger.Info(
                    "Removing outdated requests: " + string.Join(", ", outdatedRequestIds) +
                    "; remaining requests: " + string.Join(", ", remainingRequests.Select(_ => $"{_.RequestId} ({_.Status})")));
                this.driverControl.SetRequests(this.fileHandle, remainingRequests);
                this.contexts.Remove(outdatedRequestIds);
            }
        }

        private void WaitForRequestChanges(IFileHandle handle)
        {
            Logger.Info("Will wait for changes");
            this.driverControl.WaitForRequestChanges(handle);
            Logger.Info("Request changes received");
        }

        /// <summary>
        /// Runs under the lock; SetAccessStatus re-enters it, which Monitor allows on the same
        /// thread, and rereads the driver list for each request. Each context is notified before
        /// and after its status becomes acknowledged.
        /// </summary>
        private void AcknowledgeNewRequests(IFileHandle handle)
        {
            lock (this.syncRoot)
            {
                var newRequests = this.driverControl.GetRequests(handle)
                    .Where(_ => _.Status == EValvotorAccessStatus.AccessNew).ToArray();
                foreach (var newRequest in newRequests)
                {
                    var requestContext = this.contexts.GetOrCreate(newRequest);
                    requestContext.HandleAcknowledgingAccess();
                    this.SetAccessStatus(newRequest.RequestId, EValvotorAccessStatus.AccessAcknowledged);
                    requestContext.HandleAccessAcknowledged();
                }
            }
        }

        /// <summary>
        /// No lock is held while waiting, so Approve and Block callers can take it to write their
        /// answers. Requests are asked one at a time; with a 30-second timeout and no answer, the
        /// request is set to blocked, AccessRequestCancelled is raised and the next request
        /// follows.
        /// </summary>
        private void HandleWaitingRequests(IFileHandle handle, TimeSpan accessTimeout, CancellationToken cancellationToken)
        {
            var waitingRequests = this.driverControl.GetRequests(handle).Where(_ =>
                _.Status == EValvotorAccessStatus.AccessWaiting ||
                _.Status == EValvotorAccessStatus.AccessWaitingUnknown).ToArray();
            foreach (var waitingRequest in waitingRequests)
            {
                var requestContext = this.contexts.GetOrCreate(waitingRequest);
                this.userResponseEvent.Reset();
                this.OnAccessRequested(requestContext);
                var isUserResponded = this.userResponseEvent.WaitOne(accessTimeout);
                // Checked before the answer because Stop also signals the event; a woken wait
                // after Stop must end the loop rather than count as a response.
                if (cancellationToken.IsCancellationRequested)
                {
                    this.OnAccessRequestCancelled(requestContext);
                    throw new CancelHandlingException();
                }
                if (isUserResponded)
                {
                    continue;
                }
                this.SetAccessStatus(waitingRequest.RequestId, EValvotorAccessStatus.AccessBlocked);
                this.OnAccessRequestCancelled(requestContext);
            }
        }

        /// <summary>
        /// Rewrites the driver's whole request list with one status changed, under the lock. A
        /// missing id only logs a warning, and errors are logged rather than thrown, so neither
        /// callers nor the loop are interrupted.
        /// </summary>
        private void SetAccessStatus(ulong requestId, EValvotorAccessStatus status)
        {
            lock (this.syncRoot)
            {
                try
                {
                    var requests = this.driverControl.GetRequests(this.fileHandle);
                    var request = requests.FirstOrDefault(_ => _.RequestId == requestId);
                    if (request == null)
                    {
                        Logger.Warn($"Chosen access status {status}, but could not find such request {requestId}");

                        return;
                    }
                    request.Status = status;
                    this.driverControl.SetRequests(this.fileHandle, requests);
                    Logger.Info($"Chosen access status {status} for request {requestId}");
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, "ApproveAccess error");
                }
            }
        }

        /// <summary>
        /// Callers hold syncRoot. TryClose runs both before and after CancelInputOutput, and the
        /// handle is then replaced with EmptyFileHandle.Value.
        /// </summary>
        private void CloseConnection()
        {
            Logger.Trace("Closing connection begin");
            this.fileHandle.TryClose();
            this.CancelInputOutput();
            this.fileHandle.TryClose();
            this.fileHandle = EmptyFileHandle.Value;
            Logger.Trace("Closing connection end " + this.fileHandle.IsConnected);
        }

        private void EnsureAuthenticated()
        {
            // Failure throws WebcamDeviceException, which Start and IsConnectionAvailable turn
            // into false.
            if (this.authenticator.Authenticate())
            {
                return;
            }

            throw new WebcamDeviceException("Driver not authenticated.");
        }

        private void CancelInputOutput()
        {
            try
            {
                // Errors are logged and swallowed so closing continues past a failed cancel.
                this.driverControl.Cancel(this.fileHandle);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Cancel input/output error");
            }
        }

        private void OnUnexpectedlyDisconnected()
        {
            // Copying the delegate first avoids a null call if the last subscriber leaves between
            // the check and the invoke.
            var onUnexpectedlyDisconnected = this.UnexpectedlyDisconnected;
            onUnexpectedlyDisconnected?.Invoke();
        }

        private void OnAccessRequested(IRequestContext requestContext)
        {
            var onAccessRequested = this.AccessRequested;
            onAccessRequested?.Invoke(requestContext);
        }

        private void OnAccessRequestCancelled(IRequestContext requestContext)
        {
            var action = this.AccessRequestCancelled;
            action?.Invoke(requestContext);
        }

        /// <summary>
        /// Starting out cancelled means Stop before any Start cancels harmlessly and no token taken
        /// earlier appears live.
        /// </summary>
        private static CancellationTokenSource CreateCancelledTokenSource()
        {
            var cancelTokenSource = new CancellationTokenSource();
            cancelTokenSource.Cancel();

            return cancelTokenSource;
        }

        private static void EnsureCanContinue(IFileHandle handle, CancellationToken cancellationToken)
        {
            // A CancelHandlingException here makes HandleAllRequests return false, ending the
            // loop.
            if (!handle.IsConnected || cancellationToken.IsCancellationRequested)
            {
                throw new CancelHandlingException();
            }
        }

        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
