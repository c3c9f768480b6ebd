namespace Calvelix.VPN.VpnSessionStatistics.EventLabels
{
    /// <summary>
    ///     Constants used in Os related events.
    /// </summary>
    public static class OsEventLabels
    {
        /// <summary>
        ///     Lock event.
        /// </summary>
        public const string Lock = "lock";

        /// <summary>
        ///     Unlock event.
        /// </summary>
        public const string Unlock = "unlock";

        /// <summary>
        ///     Resume event.
        /// </summary>
        public const string Resume = "resume";

        /// <summary>
        ///     Sleep event.
        /// </summary>
        public const string Sleep = "sleep";

        /// <summary>
        ///     Logout event.
        /// </summary>
        public const string Logout = "logout";

        /// <summary>
        ///     Shutdown event.
        /// </summary>
        public const string Shutdown = "shutdown";

        /// <summary>
        ///     Unknown event (we don't know where it came from).
        /// </summary>
        public const string Unknown = "unknown";
    }
}
