/*
 * Exception for non-Success SAVAPI statuses, exposing the status as Code and a Message built from
 * optional text plus the status name.
 */
using System;

namespace Dalrotia.SavapiNET
{
    public class SavapiException: Exception
    {
        private string _message;
        private Status _status;

        public SavapiException(Status status)
        {
            Code = status;
            _message = "@ Code: " + status.ToString();
        }
        public SavapiException(string message, Status status)
        {
            Code = status;
            // No separator is inserted: the message "Load failed" becomes "Load failed@ Code: "
            // followed by the status name.
            _message = message + "@ Code: " + status.ToString();
        }
        public override string Message
        {
            get { return _message; }
        }
        public Status Code
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
