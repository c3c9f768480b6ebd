/*
 * Struct passed by reference to WscMethods.Authenticate; its field order is its native layout, and
 * key_path is sent as a UTF-16 string pointer.
 */
using System.Runtime.InteropServices;

namespace Calvelix.AntivirusLibrary.WindowsSecurity.Models
{
    public struct AuthenticationData
    {
        public uint api_major_version;
        public uint api_minor_version;
        public uint product_id;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string key_path;
    }
}
