/*
 * States of a multi-hop exit connection; NotConnected is 0 and therefore the default value.
 */
namespace Calvelix.Domain.VPN;

public enum MultiHopState
{
    NotConnected,
    ConnectingToExit,
    ConnectToExitFailed,
    ConnectedToExit
}
