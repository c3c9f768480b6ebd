namespace Calvelix.Utilities.Network.NativeTypes;

/// <summary>
/// Values are native Win32 error codes, so they must match the codes the native call returns
/// exactly.
/// </summary>
internal enum AdapterRetrievalResult : uint
{
    /// <summary>
    /// No error, returned successfully.
    /// </summary>
    Success = 0,

    /// <summary>
    /// There is no data sent on this request.
    /// </summary>
    NoData = 0xe8,

    /// <summary>
    /// A buffer that is too small received.
    /// </summary>
    BufferOverflow = 0x6f,

    /// <summary>
    /// An invalid parameter detected.
    /// </summary>
    InvalidParameter = 0x57
}
