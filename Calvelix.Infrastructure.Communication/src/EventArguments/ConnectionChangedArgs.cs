/*
 * Immutable carrier of one flag telling handlers whether a connection is now up.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.EventArguments {
    public class ConnectionChangedArgs {
        public ConnectionChangedArgs(bool isConnected) {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; }
    }
}
