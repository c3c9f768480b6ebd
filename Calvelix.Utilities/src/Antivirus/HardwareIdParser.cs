/*
 * Reduces a device instance path to a normalized hardware ID built only from its VID_, PID_ and
 * MI_ segments.
 */
using System.Linq;

namespace Calvelix.Utilities.Antivirus
{
    public static class HardwareIdParser
    {
        public static string Parse(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Removing duplicates and sorting makes equal segment sets yield equal strings; null
            // or empty input returns empty.
            var hardwareIds = input
                .Split('\\', '#', '&', '\0')
                .Where(p => !string.IsNullOrEmpty(p))
                .Where(p => p.StartsWithAny("VID_", "PID_", "MI_"))
                .Distinct()
                .OrderBy(p => p);

            return string.Join("&", hardwareIds);
        }
    }
}
