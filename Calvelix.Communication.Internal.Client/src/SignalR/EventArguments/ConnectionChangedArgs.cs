/*
 * Carries whether a hub connection is now connected.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.EventArguments;

public class ConnectionChangedArgs
{
    public ConnectionChangedArgs(bool isConnected)
    {
        IsConnected = isConnected;
    }

    public bool IsConnected { get; }
}
