/*
 * Plain event messages: two wrap the exception from a failed antivirus connection start or
 * restart, and a payload-free one marks a scan started from the tray.
 */
using System;

namespace Calvelix.Domain.Antivirus.Events
{
    public class AntivirusConnectionRestartFailed 
    {
        public AntivirusConnectionRestartFailed(Exception exception) => Exception = exception;
        public Exception Exception { get; }
    }
    public class AntivirusConnectionStartFailed 
    {
        public AntivirusConnectionStartFailed(Exception exception) => Exception = exception;
        public Exception Exception { get; }
    }
    public class ScanStartedFromTray { }
}
