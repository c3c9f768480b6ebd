/*
 * Empty marker message type; its type alone carries the signal.
 */
namespace Calvelix.Home.Events;

public class MainVpnScreenInitialized
{
}
