/*
 * Lists the states of the antivirus service connection, from Connecting to Disconnected;
 * Connecting is the default value.
 */
namespace Calvelix.Domain.Antivirus;

public enum AntivirusServiceConnectionState
{
    Connecting,
    Connected,
    Reconnecting,
    Disconnected
}
