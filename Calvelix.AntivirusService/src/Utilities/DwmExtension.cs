/*
 * Asks Windows whether desktop composition is on and treats any failure of that call as enabled.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Utilities
{
    public static class DwmExtension
    {
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception and takes the bool from
        /// the native out parameter.
        /// </summary>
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
                // Any failure, such as dwmapi.dll being missing, is reported as enabled.
                return true;
            }
        }
    }
}
