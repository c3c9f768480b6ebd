/*
 * Shared label strings for on and off states and for the tray.
 */
namespace Calvelix.Domain.Analytics
{
    public static class CommonLabels 
    {
        public const string On = "On";
        public const string Off = "Off";
        public const string Tray = "Tray";
    }
}
