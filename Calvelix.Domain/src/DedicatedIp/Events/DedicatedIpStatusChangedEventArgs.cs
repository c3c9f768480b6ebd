/*
 * Reports a dedicated IP status change, carrying either an optional token and id or, through the
 * second constructor, the exception behind the change.
 */
using System;

namespace Calvelix.Domain.DedicatedIp.Events
{
    public class DedicatedIpStatusChangedEventArgs : EventArgs
    {
        public DedicatedIpStatusChangedEventArgs(DedicatedIpStatuses status, string token = null, int? dedicatedIpId = null)
        {
            Status = status;
            Token = token;
            DedicatedIpId = dedicatedIpId;
        }

        /// <summary>
        /// Token and DedicatedIpId stay null when this constructor is used.
        /// </summary>
        public DedicatedIpStatusChangedEventArgs(DedicatedIpStatuses status, Exception exception)
        {
            Status = status;
            Exception = exception;
        }

        public DedicatedIpStatuses Status { get; }

        public string Token { get; }

        public int? DedicatedIpId { get; }

        public Exception Exception { get; }
    }
}
