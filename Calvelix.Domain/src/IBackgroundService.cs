/*
 * Declares events for a service that is not running or running again, plus the immutable arguments
 * for the not-running event. The constructor sets all four get-only properties, and only the
 * connection state is required.
 */
using Calvelix.Domain.ServiceNotRunning;
using Calvelix.ServiceContracts;
using Calvelix.Utilities.ServiceState;
using System;

namespace Calvelix.Domain
{
    public interface IBackgroundService
    {
        event EventHandler<ServiceNotRunningEventArgs> ServiceNotRunning;

        event EventHandler<EventArgs> ServiceRunning;
    }
}

namespace Calvelix.Domain.ServiceNotRunning
{
    public class ServiceNotRunningEventArgs : EventArgs
    {
        /// <summary>
        /// Optional parameters default to null or false, so a caller can report a state alone, with
        /// no exception or method name.
        /// </summary>
        public ServiceNotRunningEventArgs(ServiceConnectionState serviceConnectionState, Exception exception = null, bool failedToRecoverConnection = false, string exceptionOnMethodName = null)
        {
            ServiceConnectionState = serviceConnectionState;
            Exception = exception;
            FailedToRecoverConnection = failedToRecoverConnection;
            ExceptionOnMethodName = exceptionOnMethodName;
        }

        public ServiceConnectionState ServiceConnectionState { get; }

        public Exception Exception { get; }

        public string ExceptionOnMethodName { get; }

        public bool FailedToRecoverConnection { get; }
    }
}
