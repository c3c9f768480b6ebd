/*
 * Four states numbered 0 to 3; NotConnected is zero and therefore the default.
 */
namespace Calvelix.Domain.VPN
{
    public enum MultiHopState
    {
        NotConnected = 0,
        ConnectingToExit = 1,
        ConnectToExitFailed = 2,
        ConnectedToExit = 3
    }
}
