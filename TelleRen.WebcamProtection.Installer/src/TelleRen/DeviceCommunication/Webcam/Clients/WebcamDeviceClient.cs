/*
 * Runs an access-approval loop over a webcam driver's request table and turns it into events for
 * the application. Start authenticates, opens a handle and launches a long-running monitoring loop
 * that repeatedly prunes old decided requests, blocks until the driver reports changes,
 * acknowledges new requests and raises AccessRequested for each waiting one. After raising it, the
 * loop pauses on accessDecided until ApproveAccessToRequest or BlockAccessForRequest signals, or
 * the timeout blocks the request. Each status change reads the driver's whole request array, edits
 * it and writes it back under syncRoot. Stop cancels the loop, wakes a pending wait and closes the
 * handle; if the loop ends on its own, UnexpectedlyDisconnected is raised.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Authentication;
using TelleRen.DeviceCommunication.Webcam.Clients.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Contexts;
using TelleRen.DeviceCommunication.Webcam.Driver;
using TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Exceptions;
using TelleRen.DeviceCommunication.Webcam.Handles;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelleRen.DeviceCommunication.Webcam.Clients
{
    public class WebcamDeviceClient : IWebcamDeviceClient
    {
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private readonly IWebcamDriverControl driver;
        private readonly IAuthenticator kernelAuthenticator;
        private readonly ContextCollection contexts;
        /// <summary>
        /// Signalled by any approve or block call and by Stop; the monitoring loop resets it before
        /// each request so an earlier signal cannot count as a decision for the next request.
        /// </summary>
        private readonly AutoResetEvent accessDecided = new AutoResetEvent(initialState: false);
        /// <summary>
        /// Guards connection and every read-modify-write of the driver's request array; Monitor
        /// locks are reentrant, so methods holding it may call SetRequestStatus.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Replaced on each Start and cancelled by Stop; the monitoring loop treats cancellation as
        /// an intentional shutdown.
        /// </summary>
        private CancellationTokenSource monitoringCancellation;

        /// <summary>
        /// Holds EmptyFileHandle.Value rather than null whenever no session is open, so IsConnected
        /// can be checked without a null test.
        /// </summary>
        private IFileHandle connection = EmptyFileHandle.Value;

        private Action<IRequestContext> accessRequested;
        private Action<IRequestContext> accessRequestCancelled;
        private Action unexpectedlyDisconnected;

        public WebcamDeviceClient(IWebcamDriverControl driverControl, IAuthenticator authenticator, IRequestContextFactory requestContextFactory)
        {
            // Every driver call in this class goes through this decorator around the supplied
            // driver control.
            driver = new CancelWaitDriverDecorator(driverControl);
            kernelAuthenticator = authenticator;
            contexts = new ContextCollection(requestContextFactory);

            // Begins already cancelled, so a Stop before the first Start cancels nothing new and
            // any token read from it reports cancellation.
            monitoringCancellation = Cancelled();
        }

        public event Action<IRequestContext> AccessRequested
        {
            add
            {
                // Lock-free add: retries the CompareExchange until no other thread changed the
                // delegate between the read and the swap.
                Action<IRequestContext> action = accessRequested;
                Action<IRequestContext> action2;
                do
                {
                    action2 = action;
                    Action<IRequestContext> value2 = action2 + value;
                    action = Interlocked.CompareExchange(ref accessRequested, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                // Same retry loop as add, removing the handler instead.
                Action<IRequestContext> action = accessRequested;
                Action<IRequestContext> action2;
                do
                {
                    action2 = action;
                    Action<IRequestContext> value2 = action2 - value;
                    action = Interlocked.CompareExchange(ref accessRequested, value2, action2);
                }
                while (action != action2);
            }
        }

        public event Action<IRequestContext> AccessRequestCancelled
        {
            add
            {
                Action<IRequestContext> action = accessRequestCancelled;
                Action<IRequestContext> action2;
                do
                {
                    action2 = action;
                    Action<IRequestContext> value2 = action2 + value;
                    action = Interlocked.CompareExchange(ref accessRequestCancelled, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                Action<IRequestContext> action = accessRequestCancelled;
                Action<IRequestContext> action2;
                do
                {
                    action2 = action;
                    Action<IRequestContext> value2 = action2 - value;
                    action = Interlocked.CompareExchange(ref accessRequestCancelled, value2, action2);
                }
                while (action != action2);
            }
        }

        public event Action UnexpectedlyDisconnected
        {
            add
            {
                Action action = unexpectedlyDisconnected;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = action2 + value;
                    action = Interlocked.CompareExchange(ref unexpectedlyDisconnected, value2, action2);
                }
                while (action != action2);
            }
            remove
            {
                Action action = unexpectedlyDisconnected;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = action2 - value;
                    action = Interlocked.CompareExchange(ref unexpectedlyDisconnected, value2, action2);
                }
                while (action != action2);
            }
        }

        public bool IsConnectionAvailable()
        {
            lock (syncRoot)
            {
                // Reports true for an existing session; otherwise opens a throwaway handle just to
                // see whether the driver grants a connection.
                Log.Info("Checking if any other connection is available");
                IFileHandle fileHandle = null;
                try
                {
                    if (connection.IsConnected)
                    {
                        Log.Info("Already connected to resource");
                        return true;
                    }
                    EnsureAuthenticated();
                    fileHandle = driver.Create();
                    Log.Info($"Checked access. Connection is {fileHandle.IsConnected}");
                    // The probe handle is closed in the finally block, so a successful check
                    // leaves no session open.
                    return fileHandle.IsConnected;
                }
                catch (Exception exception)
                {
                    // Authentication failures and driver errors alike map to false.
                    Log.Error(exception, "Unexpected error. Expecting no connection might not be available");
                    return false;
                }
                finally
                {
                    fileHandle?.TryClose();
                }
            }
        }

        public bool Start(TimeSpan accessTimeout)
        {
            lock (syncRoot)
            {
                try
                {
                    // Calling Start while connected keeps the running session and does not start a
                    // second monitoring loop.
                    if (connection.IsConnected)
                    {
                        return true;
                    }
                    monitoringCancellation = new CancellationTokenSource();
                    // Clears a signal left by an earlier Stop or decision so the new loop's first
                    // wait does not return at once.
                    accessDecided.Reset();
                    EnsureAuthenticated();
                    connection = driver.Create();
                    // Start only reports true once the handle is confirmed open; any failure here
                    // closes the partly built connection and returns false.
                    connection.EnsureOpenedHandle();
                    StartMonitoring(connection, accessTimeout);
                    return true;
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Could not estabilish connection");
                    connection.TryClose();
                    return false;
                }
            }
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                // Cancel before Set: the woken monitoring thread checks the token right after its
                // wait and must see the cancellation.
                monitoringCancellation.Cancel();
                accessDecided.Set();
                CloseConnection();
            }
        }

        public IRequestContext[] GetAllowedRequestContexts()
        {
            lock (syncRoot)
            {
                // Maps only requests the driver currently holds as allowed; GetOrCreate reuses a
                // context already made for the same request.
                return (from t in driver.GetRequests(connection)
                        where t.Status == EValvotorAccessStatus.AccessAllowed
                        select t).ToArray().Select(contexts.GetOrCreate).ToArray();
            }
        }

        public void ApproveAccessToRequest(ulong requestId)
        {
            SetRequestStatus(requestId, EValvotorAccessStatus.AccessAllowed);
            // Signals even if the status write failed or the id was not found, because
            // SetRequestStatus logs and swallows those cases; any waiting request is released
            // regardless of which id was passed.
            accessDecided.Set();
        }

        public void BlockAccessForRequest(ulong requestId)
        {
            SetRequestStatus(requestId, EValvotorAccessStatus.AccessBlocked);
            accessDecided.Set();
        }

        /// <summary>
        /// Marks all listed requests blocked with one driver write; unlike the single-request
        /// methods it does not signal accessDecided, so a request the loop is waiting on still
        /// waits until its timeout.
        /// </summary>
        public void BlockAccessForRequests(ulong[] requestIds)
        {
            lock (syncRoot)
            {
                WebcamRequest[] requests = driver.GetRequests(connection);
                WebcamRequest[] array = (from r in requests
                                         where requestIds.Contains(r.RequestId)
                                         select r).ToArray();
                // No matching ids means no write to the driver.
                if (!array.Any())
                {
                    return;
                }
                array.ForEach(delegate (WebcamRequest r)
                {
                    r.Status = EValvotorAccessStatus.AccessBlocked;
                });
                // The whole array is written back, not just the changed entries, so untouched
                // requests keep their current status.
                driver.SetRequests(connection, requests);
            }
        }

        private void StartMonitoring(IFileHandle fileHandle, TimeSpan accessTimeout)
        {
            Log.Info("Starting monitoring session");
            // LongRunning gives the loop its own thread, since it blocks in the driver and on
            // accessDecided; the token is read from monitoringCancellation when the task body
            // starts.
            Task.Factory.StartNew(delegate
            {
                RunMonitoring(fileHandle, accessTimeout, monitoringCancellation.Token);
            }, TaskCreationOptions.LongRunning);
        }

        private void RunMonitoring(IFileHandle fileHandle, TimeSpan accessTimeout, CancellationToken token)
        {
            Log.Info("Monitoring started");
            // Runs until Stop cancels the token or one pass reports that the session can no longer
            // be served.
            while (!token.IsCancellationRequested)
            {
                bool flag = HandleRequestsOnce(fileHandle, accessTimeout, token);
                if (!flag)
                {
                    break;
                }
            }
            lock (syncRoot)
            {
                // Closes only the handle this loop was started with, so a connection opened by a
                // later Start is left alone.
                if (ReferenceEquals(connection, fileHandle) && connection.IsConnected)
                {
                    CloseConnection();
                }
            }
            // A cancelled token means Stop ended the loop; any other exit comes from an error or a
            // dropped handle and is reported as a disconnect.
            if (!token.IsCancellationRequested)
            {
                OnUnexpectedlyDisconnected();
            }
            Log.Info("Monitoring terminated");
        }

        /// <summary>
        /// One pass of the loop; true means keep looping, false ends monitoring.
        /// </summary>
        private bool HandleRequestsOnce(IFileHandle fileHandle, TimeSpan accessTimeout, CancellationToken token)
        {
            try
            {
                CleanupRequests();
                WaitForChanges(fileHandle);
                // A change may be the handle closing or Stop running; in either case the pass ends
                // here instead of reading requests.
                ThrowIfCancelled(fileHandle, token);
                AcknowledgeNewRequests(fileHandle);
                HandleWaitingRequests(fileHandle, accessTimeout, token);
                return true;
            }
            catch (WaitInterrupted)
            {
                Log.Info("Wait is interrupted");
                return true;
            }
            catch (CancelHandlingException)
            {
                Log.Info("Request cancelled");
                return false;
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Unexpected exception ");
                return false;
            }
        }

        /// <summary>
        /// Keeps only the newest decided request per device. Example: device 5 has allowed or
        /// blocked requests 3, 7 and 9 and a waiting request 11; grouping keeps 9 as the highest
        /// id, removes 3 and 7, and leaves 11 untouched because it is undecided.
        /// </summary>
        private void CleanupRequests()
        {
            lock (syncRoot)
            {
                WebcamRequest[] requests = driver.GetRequests(connection);
                IGrouping<ulong, WebcamRequest>[] source = (from r in requests
                                                            where r.Status == EValvotorAccessStatus.AccessAllowed || r.Status == EValvotorAccessStatus.AccessBlocked
                                                            group r by r.DeviceId).ToArray();
                ulong[] requestsToRemove = source.Select((IGrouping<ulong, WebcamRequest> g) => g.OrderByDescending((WebcamRequest r) => r.RequestId).Skip(1))
                                            .SelectMany((IEnumerable<WebcamRequest> r) => r).Select((WebcamRequest r) => r.RequestId)
                                            .ToArray();
                // No stale requests means no driver write.
                if (!requestsToRemove.Any())
                {
                    return;
                }
                WebcamRequest[] array = requests.Where((WebcamRequest request) => !requestsToRemove.Contains(request.RequestId)).ToArray();
                Log.Info($"Cleanup: old requests {string.Join(", ", requestsToRemove)}; all requests {string.Join(", ", array.Select((WebcamRequest r) => $"{r.RequestId} {r.Status}"))}");
                driver.SetRequests(connection, array);
                // Contexts are dropped after the driver table is rewritten so they stay in step
                // with it.
                contexts.Remove(requestsToRemove);
            }
        }

        private void WaitForChanges(IFileHandle fileHandle)
        {
            Log.Info("Waiting for new requests");
            // Blocks until the driver reports a change to the request table.
            driver.WaitForRequestChanges(fileHandle);
            Log.Info("Something changed");
        }

        private void AcknowledgeNewRequests(IFileHandle fileHandle)
        {
            lock (syncRoot)
            {
                // Moves every new request to acknowledged, calling the context's hooks before and
                // after the driver write.
                WebcamRequest[] array = (from r in driver.GetRequests(fileHandle)
                                         where r.Status == EValvotorAccessStatus.AccessNew
                                         select r).ToArray();
                foreach (WebcamRequest webcamRequest in array)
                {
                    IRequestContext orCreate = contexts.GetOrCreate(webcamRequest);
                    orCreate.HandleAcknowledgingAccess();
                    SetRequestStatus(webcamRequest.RequestId, EValvotorAccessStatus.AccessAcknowledged);
                    orCreate.HandleAccessAcknowledged();
                }
            }
        }

        /// <summary>
        /// Runs without syncRoot held while waiting, so Approve and Block calls from other threads
        /// can take the lock and change the status.
        /// </summary>
        private void HandleWaitingRequests(IFileHandle fileHandle, TimeSpan accessTimeout, CancellationToken token)
        {
            WebcamRequest[] array = (from r in driver.GetRequests(fileHandle)
                                     where r.Status == EValvotorAccessStatus.AccessWaiting || r.Status == EValvotorAccessStatus.AccessWaitingUnknown
                                     select r).ToArray();
            // Requests are handled one after another from a single snapshot; with three waiting
            // requests, a 30-second timeout and no answers, this takes up to 90 seconds and blocks
            // all three.
            foreach (WebcamRequest request in array)
            {
                IRequestContext requestContext = contexts.GetOrCreate(request);
                // Reset must come before raising the event, so a handler that decides at once
                // still leaves the event set for WaitOne.
                accessDecided.Reset();
                OnAccessRequested(requestContext);
                bool decided = accessDecided.WaitOne(accessTimeout);
                // Checked before the decision result because Stop also sets the event; listeners
                // learn that the request is no longer pending, and the exception ends monitoring.
                if (token.IsCancellationRequested)
                {
                    OnAccessRequestCancelled(requestContext);
                    throw new CancelHandlingException();
                }
                if (decided)
                {
                    continue;
                }
                // A timeout counts as a denial: the request is blocked and listeners are told it
                // is no longer pending.
                SetRequestStatus(request.RequestId, EValvotorAccessStatus.AccessBlocked);
                OnAccessRequestCancelled(requestContext);
            }
        }

        /// <summary>
        /// Reads the full array, changes one entry and writes the full array back; a missing id
        /// only logs a warning, and any driver error is logged and swallowed.
        /// </summary>
        private void SetRequestStatus(ulong requestId, EValvotorAccessStatus accessStatus)
        {
            lock (syncRoot)
            {
                try
                {
                    // Uses the current connection field, not the handle passed to the monitoring
                    // loop.
                    WebcamRequest[] requests = driver.GetRequests(connection);
                    WebcamRequest webcamRequest = requests.FirstOrDefault((WebcamRequest r) => r.RequestId == requestId);
                    if (webcamRequest == null)
                    {
                        Log.Warn($"Request status {accessStatus} is not possible to set. Request {requestId} not found");
                    }
                    else
                    {
                        webcamRequest.Status = accessStatus;
                        driver.SetRequests(connection, requests);
                        Log.Info($"Request {accessStatus} issued for request {requestId}");
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Unexpected exception");
                }
            }
        }

        /// <summary>
        /// Callers hold syncRoot. The handle is closed, then a pending driver operation on it is
        /// cancelled, then closed again; it ends as EmptyFileHandle so later IsConnected checks
        /// report false.
        /// </summary>
        private void CloseConnection()
        {
            Log.Trace("Closing connection... just in case");
            IFileHandle fileHandle = connection;
            fileHandle.TryClose();
            CancelPendingOperation();
            connection.TryClose();
            connection = EmptyFileHandle.Value;
            Log.Trace($"Connection is closed. Actual {connection.IsConnected} ");
        }

        private void EnsureAuthenticated()
        {
            if (!kernelAuthenticator.Authenticate())
            {
                throw new WebcamDeviceException("No access to kernel module.");
            }
        }

        /// <summary>
        /// Failures are logged and swallowed so the rest of CloseConnection still runs.
        /// </summary>
        private void CancelPendingOperation()
        {
            try
            {
                driver.Cancel(connection);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Could not cancel operation");
            }
        }

        /// <summary>
        /// Event raisers run handlers on the calling thread, which for these three is the
        /// monitoring thread.
        /// </summary>
        private void OnUnexpectedlyDisconnected()
        {
            unexpectedlyDisconnected?.Invoke();
        }

        private void OnAccessRequested(IRequestContext requestContext)
        {
            accessRequested?.Invoke(requestContext);
        }

        private void OnAccessRequestCancelled(IRequestContext requestContext)
        {
            accessRequestCancelled?.Invoke(requestContext);
        }

        private static CancellationTokenSource Cancelled()
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.Cancel();
            return cancellationTokenSource;
        }

        /// <summary>
        /// Ends the pass when the handle has dropped or Stop cancelled the session.
        /// </summary>
        private static void ThrowIfCancelled(IFileHandle fileHandle, CancellationToken token)
        {
            if (!fileHandle.IsConnected || token.IsCancellationRequested)
            {
                throw new CancelHandlingException();
            }
        }
    }
}
