namespace Calvelix.Sidebar
{
    /// <summary>
    ///     Possible sidebar windows (tabs).
    /// </summary>
    public enum SidebarWindows
    {
        /// <summary>
        ///     VPN window.
        /// </summary>
        Vpn,

        /// <summary>
        ///     Antivirus window.
        /// </summary>
        Antivirus,

        /// <summary>
        ///     Alert window.
        /// </summary>
        Alert,

        /// <summary>
        ///     Search window.
        /// </summary>
        Search,

        /// <summary>
        ///     Settings window.
        /// </summary>
        Settings,

        /// <summary>
        ///     None of windows, collapsed state.
        /// </summary>
        None,

        /// <summary>
        ///     Alternative ID .
        /// </summary>
        AlternativeId
    }
}
