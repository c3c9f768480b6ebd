/*
 * Event data holding a message and the caught exception, raised when setting the browser's Silent
 * flag fails.
 */
using System;

namespace Calvelix.Controls.Misc;

public class WebBrowserExceptionEventArgs : EventArgs
{
    public WebBrowserExceptionEventArgs(string message, Exception exception)
    {
        Message = message;
        Exception = exception;
    }

    public string Message { get; }

    public Exception Exception { get; }
}
