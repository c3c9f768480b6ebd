/*
 * Brokers webcam access requests kept in a driver-side list. Start authenticates, opens a handle
 * and launches a long-running loop. Each pass prunes old decided requests, blocks until the driver
 * reports list changes, and acknowledges new requests. For each waiting request it raises
 * AccessRequested and waits on _accessEvent until an approve or block call sets it, Stop wakes it,
 * or the timeout blocks the request. Every change is a read-modify-write of the whole list under
 * _sync. Stop cancels the token and closes the handle; if the loop ends uncancelled,
 * UnexpectedlyDisconnected is raised.
 */
using NLog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Handles;
using TelleRen.DeviceCommunication.Webcam.Clients.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Authentication;
using Calvelix.Utilities;

namespace TelleRen.DeviceCommunication.Webcam.Clients
{
    public class WebcamDeviceClient : IWebcamDeviceClient, IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IWebcamDriverControl _driverControl;
        private readonly IAuthenticator _authenticator;
        private readonly WebcamContextStore _webcamContexts;
        /// <summary>
        /// Auto-reset and initially unsignalled, so one Set releases one wait in the loop. It is
        /// not tied to a request id, so any approve or block call ends the current wait as
        /// answered.
        /// </summary>
        private readonly AutoResetEvent _accessEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards _handle, the token source swap and each read-modify-write of the request list;
        /// Monitor locks are reentrant, so the nested UpdateRequestStatus calls under it do not
        /// deadlock.
        /// </summary>
        private readonly object _sync = new();

        /// <summary>
        /// Replaced by a fresh source on each Start; the background task reads this field when its
        /// body runs, not when it is queued.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Holds EmptyFileHandle.Value whenever no connection is open, so members call it without
        /// null checks.
        /// </summary>
        private IFileHandle _handle;

        public WebcamDeviceClient(IWebcamDriverControl driverControl, IAuthenticator authenticator, IRequestContextFactory requestContextFactory)
        {
            _handle = EmptyFileHandle.Value;
            // Every driver call below goes through this decorator rather than the instance passed
            // in.
            _driverControl = new CancelWaitDriverDecorator(driverControl);
            _authenticator = authenticator;
            _webcamContexts = new WebcamContextStore(requestContextFactory);
            _tokenSource = CreateCancelledTokenSource();
        }

        public event Action<WebcamRequestContext> AccessRequestCancelled;

        public event Action<WebcamRequestContext> AccessRequested;

        public event Action UnexpectedlyDisconnected;

        /// <summary>
        /// Stop runs first so the loop is cancelled and woken before the event and token source are
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            Stop();
            _accessEvent?.Dispose();
            _tokenSource?.Dispose();
        }

        /// <summary>
        /// Leaves _handle untouched: when not already connected, it authenticates, opens a
        /// throwaway handle only to read IsConnected, and closes it in finally. Any exception,
        /// including failed authentication, yields false.
        /// </summary>
        public bool IsConnectionAvailable()
        {
            lock (_sync)
            {
                _logger.Info("Checking if connection available");
                IFileHandle fileHandle = null;

                try
                {
                    if (_handle.IsConnected)
                    {
                        _logger.Info("Already connected.");
                        return true;
                    }

                    EnsureAuthenticated();
                    fileHandle = _driverControl.Create();
                    _logger.Info($"Connection availability result: {fileHandle.IsConnected}");
                    return fileHandle.IsConnected;
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Failed to check if can connect");
                    return false;
                }
                finally
                {
                    fileHandle?.TryClose();
                }
            }
        }

        /// <summary>
        /// Returns true at once while connected. The token source and event are renewed before the
        /// handle opens, so a Set left from an earlier session does not count as an answer. Any
        /// failure closes the handle and returns false.
        /// </summary>
        public bool Start(TimeSpan accessTimeout)
        {
            lock (_sync)
            {
                try
                {
                    if (_handle.IsConnected)
                    {
                        return true;
                    }

                    _tokenSource = new CancellationTokenSource();
                    _accessEvent.Reset();

                    EnsureAuthenticated();
                    _handle = _driverControl.Create();
                    _handle.EnsureOpenedHandle();
                    StartTask(_handle, accessTimeout);
                    return true;
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error occurred while starting webcam device client");
                    _handle.TryClose();
                    return false;
                }
            }
        }

        /// <summary>
        /// Cancels first so the loop sees cancellation when woken, then Sets to release a pending
        /// access wait, then closes the handle. The loop holds no lock while waiting, so Stop can
        /// take _sync.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _tokenSource.Cancel();
                _accessEvent.Set();
                CloseConnection();
            }
        }

        public WebcamRequestContext[] GetAllowedRequestContexts()
        {
            lock (_sync)
            {
                return _driverControl.GetRequests(_handle)
                    .Where(r => r.Status == EValvotorAccessStatus.AccessAllowed).ToArray()
                    .Select(_webcamContexts.GetOrCreate).ToArray();
            }
        }

        /// <summary>
        /// The event is set even when the id is unknown or the update fails, since
        /// UpdateRequestStatus only logs those cases.
        /// </summary>
        public void ApproveAccessToRequest(string requestId)
        {
            UpdateRequestStatus(requestId, EValvotorAccessStatus.AccessAllowed);
            _accessEvent.Set();
        }

        public void BlockAccessForRequest(string requestId)
        {
            UpdateRequestStatus(requestId, EValvotorAccessStatus.AccessBlocked);
            _accessEvent.Set();
        }

        /// <summary>
        /// Performs one read and at most one write for all ids, with no write when none match.
        /// Status is changed on the objects shared with requests, which is then written back whole.
        /// The event is not set, so a request being waited on keeps waiting until its timeout.
        /// </summary>
        public void BlockAccessForRequests(string[] requestIds)
        {
            lock (_sync)
            {
                var requests = _driverControl.GetRequests(_handle);
                var targetRequests = requests.Where(r => requestIds.Contains(r.RequestId)).ToArray();
                if (!targetRequests.Any()) return;
                targetRequests.ForEach(r => { r.Status = EValvotorAccessStatus.AccessBlocked; });
                _driverControl.SetRequests(_handle, requests);
            }
        }

        /// <summary>
        /// LongRunning gives the blocking loop its own thread; the task is not awaited, and
        /// WaitAndHandleRequests catches every exception.
        /// </summary>
        private void StartTask(IFileHandle fileHandle, TimeSpan accessTimeout)
        {
            _logger.Info("Starting requests handle job");
            Task.Factory.StartNew(() =>
            {
                HandleRequestsJob(fileHandle, accessTimeout, _tokenSource.Token);
            }, TaskCreationOptions.LongRunning);
        }

        private void HandleRequestsJob(IFileHandle handle, TimeSpan accessTimeout, CancellationToken token)
        {
            _logger.Info("Started requests handle job");
            bool shouldContinue;

            do
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                shouldContinue = WaitAndHandleRequests(handle, accessTimeout, token);
            } while (shouldContinue);

            lock (_sync)
            {
                // A later Start may have replaced _handle; only the handle this job was given is
                // closed, so a stale job cannot close a newer connection.
                if (ReferenceEquals(_handle, handle) && _handle.IsConnected)
                {
                    CloseConnection();
                }
            }

            // Only an end not caused by Stop counts as a disconnect; handlers run on this
            // background thread, outside _sync.
            if (!token.IsCancellationRequested)
            {
                InvokeUnexpectedlyDisconnected();
            }

            _logger.Info("Exiting access request job");
        }

        /// <summary>
        /// Runs one pass of the loop. It returns true to keep looping, including after
        /// WaitInterrupted, and false on CancelHandlingException or any other error.
        /// </summary>
        private bool WaitAndHandleRequests(IFileHandle handle, TimeSpan accessTimeout, CancellationToken token)
        {
            try
            {
                ClearObsoleteRequests();
                WaitForRequestChanges(handle);
                // The wait also returns when Stop closes the handle, so the connection and token
                // are checked before any request is touched.
                EnsureCanContinue(handle, token);
                HandleNewRequests(handle);
                HandleWaitingForAccessRequests(handle, accessTimeout, token);
                return true;
            }
            catch (WaitInterrupted)
            {
                _logger.Info("Wait was interrupted");
                return true;
            }
            catch (CancelHandlingException)
            {
                _logger.Info("Canceling requests handling");
                return false;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error occurred on handling webcam requests");
                return false;
            }
        }

        /// <summary>
        /// For each DeviceId, keeps only the decided (Allowed or Blocked) request with the highest
        /// AccessId; undecided requests stay. Example: device 1 with allowed 5 and 7 and blocked 3
        /// keeps 7 and drops 5 and 3 from both the list and the context store.
        /// </summary>
        private void ClearObsoleteRequests()
        {
            lock (_sync)
            {
                var requests = _driverControl.GetRequests(_handle);
                var grouped = requests.Where(r => r.Status is EValvotorAccessStatus.AccessAllowed or EValvotorAccessStatus.AccessBlocked)
                    .GroupBy(r => r.DeviceId);
                var requestsToRemove = grouped.Select(rs => rs.OrderByDescending(r => r.AccessId).Skip(1)).SelectMany(rs => rs)
                    .Select(r => r.RequestId).ToArray();
                if (!requestsToRemove.Any()) return;

                var newRequests = requests.Where(r => !requestsToRemove.Contains(r.RequestId)).ToArray();
                _logger.Info(
                    $"Removing requests with ids: {string.Join(",", requestsToRemove)}, current requests: {string.Join(",", newRequests.Select(r => $"{r.RequestId}:{r.Status}"))}");
                _driverControl.SetRequests(_handle, newRequests);
                _webcamContexts.Remove(requestsToRemove);
            }
        }

        private void WaitForRequestChanges(IFileHandle handle)
        {
            _logger.Info("Will wait for webcam requests");
            _driverControl.WaitForRequestChanges(handle);
            _logger.Info("Received requests changes");
        }

        /// <summary>
        /// Moves each AccessNew request to AccessAcknowledged, with one read-modify-write of the
        /// list per request.
        /// </summary>
        private void HandleNewRequests(IFileHandle handle)
        {
            lock (_sync)
            {
                var requests = _driverControl.GetRequests(handle).Where(r => r.Status == EValvotorAccessStatus.AccessNew)
                    .ToArray();

                foreach (var request in requests)
                {
                    UpdateRequestStatus(request.RequestId, EValvotorAccessStatus.AccessAcknowledged);
                }
            }
        }

        /// <summary>
        /// Runs without holding _sync, so approve, block and Stop can proceed during each wait; the
        /// list is read once per pass.
        /// </summary>
        private void HandleWaitingForAccessRequests(IFileHandle handle, TimeSpan accessTimeout,
            CancellationToken token)
        {
            var waitingRequests = _driverControl.GetRequests(handle)
                .Where(r => r.Status is EValvotorAccessStatus.AccessWaiting or EValvotorAccessStatus.AccessWaitingUnknown);

            foreach (var request in waitingRequests)
            {
                var context = _webcamContexts.GetOrCreate(request);
                // Reset before raising the event so an earlier Set is not counted, while a handler
                // that answers synchronously still is.
                _accessEvent.Reset();
                InvokeAccessRequested(context);
                // The timeout starts only after the handlers return, and true means any Set.
                // Example: with 30 seconds and no answer, the request is blocked after 30 seconds
                // and AccessRequestCancelled is raised.
                var accessWasProvided = _accessEvent.WaitOne(accessTimeout);

                // Checked before the timeout result, so a wait ended by Stop leaves the status
                // unchanged and ends the loop.
                if (token.IsCancellationRequested)
                {
                    InvokeAccessRequestCancelled(context);
                    throw new CancelHandlingException();
                }

                if (!accessWasProvided)
                {
                    UpdateRequestStatus(request.RequestId, EValvotorAccessStatus.AccessBlocked);
                    InvokeAccessRequestCancelled(context);
                }
            }
        }

        /// <summary>
        /// Reads the whole list, changes the first entry matching requestId and writes the list
        /// back. An unknown id or a shared AccessId is only logged, and every exception is logged
        /// and swallowed, so callers never see a failure.
        /// </summary>
        private void UpdateRequestStatus(string requestId, EValvotorAccessStatus status)
        {
            lock (_sync)
            {
                try
                {
                    var requests = _driverControl.GetRequests(_handle); 
                    var request = requests.FirstOrDefault(r => r.RequestId == requestId);
                    if (request == null)
                    {
                        _logger.Warn($"Could not set {status} for request Id {requestId} because request is not found");
                        return;
                    }

                    var count = requests.Count(s => s.AccessId == request.AccessId);
                    if (count > 1)
                    {
                        _logger.Warn($"Received {count} requests with matching id");
                    }

                    request.Status = status;
                    _driverControl.SetRequests(_handle, requests);
                    _logger.Info($"Successfully set {status} for request Id {requestId}");
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Error occurred while setting webcam device access");
                }
            }
        }

        /// <summary>
        /// Every caller holds _sync. It closes the handle, cancels any pending driver operation on
        /// it, closes it again, then swaps in the placeholder.
        /// </summary>
        private void CloseConnection()
        {
            _logger.Trace("Closing connection");
            _handle.TryClose();
            TryCancelOperation();
            _handle.TryClose();
            _handle = EmptyFileHandle.Value;
            _logger.Trace($"Connection closed, is connected: {_handle.IsConnected}");
        }

        private void EnsureAuthenticated()
        {
            if (!_authenticator.Authenticate())
            {
                throw new WebcamDeviceException("Failed to authenticate");
            }
        }

        /// <summary>
        /// Failures are only logged, so CloseConnection still closes and resets the handle.
        /// </summary>
        private void TryCancelOperation()
        {
            try
            {
                _driverControl.Cancel(_handle);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error occurred while cancelling webcam operation");
            }
        }

        private void InvokeUnexpectedlyDisconnected()
        {
            UnexpectedlyDisconnected?.Invoke();
        }

        private void InvokeAccessRequested(WebcamRequestContext context)
        {
            AccessRequested?.Invoke(context);
        }

        private void InvokeAccessRequestCancelled(WebcamRequestContext context)
        {
            AccessRequestCancelled?.Invoke(context);
        }

        /// <summary>
        /// Starts cancelled, so Stop and Dispose before any Start still have a source to cancel.
        /// </summary>
        private static CancellationTokenSource CreateCancelledTokenSource()
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.Cancel();
            return tokenSource;
        }

        /// <summary>
        /// Throws when the handle has dropped or Stop was called, which ends the loop through
        /// WaitAndHandleRequests.
        /// </summary>
        private static void EnsureCanContinue(IFileHandle handle,
            CancellationToken token)
        {
            if (!handle.IsConnected || token.IsCancellationRequested)
            {
                throw new CancelHandlingException();
            }
        }
    }
}
