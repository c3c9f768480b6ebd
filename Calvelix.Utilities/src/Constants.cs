namespace Calvelix.Utilities;

/// <summary>
/// Shared values; the nested classes are brought in with "using static".
/// </summary>
public static class Constants
{
    /// <summary>
    /// Adapters whose name or description holds this word are virtual and do not count as a
    /// network connection.
    /// </summary>
    public const string VirtualAdapterMarker = "Virtual";

    /// <summary>
    /// The description of OpenVPN's TAP adapter, which does not count as a network connection.
    /// </summary>
    public const string OpenVpnTapAdapter = "TAP-Windows Adapter V9";

    /// <summary>
    /// Resolved to confirm that the internet is reachable.
    /// </summary>
    public const string IpGoogleHostname = "dns.google";

    public static class LoggingConstants
    {
        /// <summary>
        /// Appended to a logger's name; the logging setups match "*.RepeatedFilter" and add the
        /// duplicate-suppression filter to those loggers.
        /// </summary>
        public const string RepeatedFilterSuffix = "." + Logging.LogConstants.RepeatedFilterName;
    }

    public static class NetworkConstants
    {
        /// <summary>
        /// Separates the octets of a dotted IPv4 address.
        /// </summary>
        public const char Period = '.';
    }

    public static class DeviceConstants
    {
        public const string ShutDownApp = "shutdown";

        /// <summary>
        /// Restart (/r) at once (/t 0).
        /// </summary>
        public const string ShutDownArguments = "/r /t 0";

        public const string Model = "Model";
        public const string Name = "Name";
        public const string Caption = "Caption";

        public const string SelectComputerProperties = "SELECT " + Model + ", " + Name + " FROM Win32_ComputerSystem";
        public const string SelectOsProperties = "SELECT " + Caption + " FROM Win32_OperatingSystem";

        /// <summary>
        /// Fallback values when WMI yields nothing.
        /// </summary>
        public const string Computer64BitName = "x64";
        public const string Computer32BitName = "x32";
        public const string OsDefaultName = "Windows";
    }
}
