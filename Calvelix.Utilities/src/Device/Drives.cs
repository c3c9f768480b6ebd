/*
 * Filters the machine's drives by type; GetDrives runs when a method is called, while the type
 * filter runs lazily as the result is enumerated.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Calvelix.Utilities.Device
{
	public class Drives
	{
		/// <returns>Fixed drives.</returns>
		public static IEnumerable<DriveInfo> GetFixed()
		{
			return DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Fixed);
		}

		/// <returns>Removable drives.</returns>
		public static IEnumerable<DriveInfo> GetRemovable()
		{
			return DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Removable);
		}
	}
}
