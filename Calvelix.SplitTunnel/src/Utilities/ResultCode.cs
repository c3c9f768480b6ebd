namespace Calvelix.SplitTunnel.Utilities
{
    /// <summary>
    /// The values follow Win32 error codes, so a native int32 status can be cast straight to this
    /// enum; any unlisted code still casts but matches no named member.
    /// </summary>
    public enum ResultCode
    {
        /// <summary>No error.</summary>
        SUCCESS = unchecked((int)0x00000000),

        /// <summary>Invalid function.</summary>
        INVALID_FUNCTION = unchecked((int)0x00000001),

        /// <summary>The system cannot find the file specified.</summary>
        FILE_NOT_FOUND = unchecked((int)0x00000002),

        /// <summary>The system cannot find the path specified.</summary>
        PATH_NOT_FOUND = unchecked((int)0x00000003),

        /// <summary>Access is denied.</summary>
        ACCESS_DENIED = unchecked((int)0x00000005),

        /// <summary>The handle is invalid.</summary>
        INVALID_HANDLE = unchecked((int)0x00000006),

        /// <summary>Not enough storage is available to process this command.</summary>
        OUTOFMEMORY = unchecked((int)0x0000000E),

        /// <summary>The parameter is incorrect.</summary>
        INVALID_PARAMETER = unchecked((int)0x00000057),

        /// <summary>bad driver level</summary>
        BAD_DRIVER = unchecked((int)0x000007D1),

        /// <summary>Internal use</summary>
        UNDEFINED_CODE = unchecked((int)0x80000000),
    }
}
