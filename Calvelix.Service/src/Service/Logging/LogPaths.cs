/*
 * Builds both log file paths under the machine-wide application data folder, in a Calvelix
 * subfolder; each property recomputes its path on every access.
 */
using System;
using System.IO;

namespace Calvelix.Service.Logging
{
	public static class LogPaths
	{
		public static string ServiceLogFullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix\\serviceLog.log");

		public static string OpenVpnLogFullPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Calvelix\\openVpnLog.log");
	}
}
