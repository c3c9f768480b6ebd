using Microsoft.AspNetCore.SignalR;

namespace Calvelix.AntivirusService.Connection.Exceptions;

/// <summary>
/// A HubException, so SignalR sends its message to the calling client instead of a generic error.
/// </summary>
public class HubConnectionException : HubException
{
    public HubConnectionException(string message) : base(message)
    {
    }

    public HubConnectionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
