/*
 * Empty message class; its type alone is the signal.
 */
namespace TelleRen.TrustedApps.Messages
{
    public class CloseTrustedAppsMessage
    {
    }
}
