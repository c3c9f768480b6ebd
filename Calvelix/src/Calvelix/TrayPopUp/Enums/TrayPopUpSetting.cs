namespace Calvelix.TrayPopUp.Enums
{
    /// <summary>
    ///     Possible values for a tray popup setting.
    /// </summary>
    public enum TrayPopUpSetting
    {
        /// <summary>
        ///     Kill Switch setting.
        /// </summary>
        KillSwitch,

        /// <summary>
        ///     Auto Connect setting.
        /// </summary>
        AutoConnect,

        /// <summary>
        ///     Clean Web setting.
        /// </summary>
        CleanWeb,

        /// <summary>
        ///     Start with windows setting.
        /// </summary>
        StartWithWin,

        /// <summary>
        ///     Real-time protection setting.
        /// </summary>
        RealtimeProtection,

        /// <summary>
        ///     Quick scan setting.
        /// </summary>
        QuickScan,

        /// <summary>
        ///     Full scan setting.
        /// </summary>
        FullScan
    }
}
