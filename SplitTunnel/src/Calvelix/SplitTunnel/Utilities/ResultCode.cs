/*
 * Status values returned by the split tunnel layer, including driver-specific and undefined codes
 * alongside the standard ones.
 */
namespace Calvelix.SplitTunnel.Utilities
{
    public enum ResultCode
    {
        SUCCESS = 0,
        INVALID_FUNCTION = 1,
        FILE_NOT_FOUND = 2,
        PATH_NOT_FOUND = 3,
        ACCESS_DENIED = 5,
        INVALID_HANDLE = 6,
        OUTOFMEMORY = 14,
        INVALID_PARAMETER = 87,

        BAD_DRIVER = 2001,
        /// <summary>
        /// int.MinValue keeps this sentinel clear of every other member's value.
        /// </summary>
        UNDEFINED_CODE = int.MinValue
    }
}
