/*
 * Returns the last Win32 error recorded by the marshaller after a platform invoke call.
 */
using System.Runtime.InteropServices;

namespace Calvelix.Service.VPN.Wireguard.Service.Native
{
    public class MarshalErrorProvider : ILastErrorProvider
    {
        public int GetLastWin32Error()
        {
            return Marshal.GetLastWin32Error();
        }
    }
}
