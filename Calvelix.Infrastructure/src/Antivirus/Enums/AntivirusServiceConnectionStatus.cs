/*
 * Connection states of the antivirus service; Disconnected is zero and therefore the default
 * value.
 */
namespace Calvelix.Infrastructure.Antivirus.Enums;

public enum AntivirusServiceConnectionStatus
{
    Disconnected,
    Connected,
    Reconnecting,
}
