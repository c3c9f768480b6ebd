/*
 * Connection states with fixed integer values, so stored or passed numbers keep their meaning.
 */
namespace Calvelix.Domain.Application.Models;

public enum ServiceConnectionStatus
{
    Diconnected = 0,
    Connected = 1,
    Reconnecting = 2
}
