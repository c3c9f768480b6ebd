/*
 * Client contract for brokering webcam access. Start opens the connection and begins raising
 * AccessRequested for waiting requests. Callers answer by request id with approve or block, and
 * Stop ends handling. AccessRequestCancelled reports a request that timed out or was ended by
 * Stop.
 */
using System;
using TelleRen.DeviceCommunication.Webcam.Contexts;

namespace TelleRen.DeviceCommunication.Webcam.Clients
{
    public interface IWebcamDeviceClient
    {
        public event Action<WebcamRequestContext> AccessRequestCancelled;

        public event Action<WebcamRequestContext> AccessRequested;

        public event Action UnexpectedlyDisconnected;

        public bool IsConnectionAvailable();

        public WebcamRequestContext[] GetAllowedRequestContexts();

        public void ApproveAccessToRequest(string requestId);

        public void BlockAccessForRequest(string requestId);

        public void BlockAccessForRequests(string[] requestIds);

        public bool Start(TimeSpan accessTimeout);

        public void Stop();
    }
}
