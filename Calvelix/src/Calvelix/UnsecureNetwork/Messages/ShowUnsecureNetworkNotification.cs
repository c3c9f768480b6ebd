/*
 * Empty marker message; publishing it asks for the unsecure network notification.
 */
namespace Calvelix.UnsecureNetwork.Messages;

public sealed class ShowUnsecureNetworkNotification
{
}
