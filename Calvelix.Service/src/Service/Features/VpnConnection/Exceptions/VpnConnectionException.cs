/*
 * Defines an exception whose message and optional inner exception can come with an optional
 * numeric error code.
 */
namespace Calvelix.Service.Features.VpnConnection.Exceptions;

public class VpnConnectionException : Exception
{
    public VpnConnectionException(int? code, string message) : base(message)
    {
        ErrorCode = code;
    }

    public VpnConnectionException(int? code, string message, Exception exception) : base(message, exception)
    {
        ErrorCode = code;
    }

    public VpnConnectionException(string message) : base(message)
    {
    }
    
    /// <summary>
    /// Stays null when built with the message-only constructor, and stays writable after
    /// construction.
    /// </summary>
    public int? ErrorCode { get; set;}
}
