/*
 * Asks the desktop window manager whether composition is on, and reports true whenever the native
 * call throws.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Utilities
{
	public static class DwmExtension
	{
		[DllImport("dwmapi.dll", PreserveSig = false)]
		public static extern bool DwmIsCompositionEnabled();

		public static bool CheckIfDwmEnabled()
		{
			try
			{
				return DwmIsCompositionEnabled();
			}
			catch
			{
				return true;
			}
		}
	}
}
