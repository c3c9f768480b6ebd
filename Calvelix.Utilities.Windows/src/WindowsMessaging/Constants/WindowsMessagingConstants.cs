/*
 * Holds the Win32 WM_COPYDATA message id, used when sending or recognizing copied-data messages.
 */
namespace Calvelix.Utilities.Windows.WindowsMessaging.Constants
{
    public static class WindowsMessagingConstants
    {
        public static class MessageTypes
        {
            public const int WM_COPYDATA = 0x004A;
        }
    }
}
