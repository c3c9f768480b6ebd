/*
 * Filters the drives listed when the method is called by type; the Where filter runs lazily on
 * enumeration.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Calvelix.Utilities.Device
{
    public class Drives
    {
        public static IEnumerable<DriveInfo> GetFixed()
        {
            return DriveInfo.GetDrives().Where(e => e.DriveType == DriveType.Fixed);
        }

        public static IEnumerable<DriveInfo> GetRemovable()
        {
            return DriveInfo.GetDrives().Where(e => e.DriveType == DriveType.Removable);
        }
    }
}
