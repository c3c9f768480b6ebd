/*
 * Carries the result of a split tunneling change to handlers: a status flag, a numeric status
 * code, and a DomainException that stays null unless the caller passes one.
 */
using System;
using Calvelix.Domain.Errors;

namespace Calvelix.Domain.SplitTunneling
{
    public class SplitTunnelingChangedEventArgs : EventArgs
    {
        public SplitTunnelingChangedEventArgs(bool status, int statusCode, DomainException exception = null)
        {
            Status = status;
            StatusCode = statusCode;
            Exception = exception;
        }

        public bool Status { get; }
        public int StatusCode { get; }
        public DomainException Exception { get; }
    }
}
