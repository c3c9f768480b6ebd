namespace Calvelix.Routing.Models
{
    /// <summary>
    ///     All possible router types.
    /// </summary>
    public enum RouterType
    {
        /// <summary>
        ///     The global router.
        /// </summary>
        Global,

        /// <summary>
        ///     The modal router.
        /// </summary>
        Modal,

        /// <summary>
        ///     The VPN window router.
        /// </summary>
        Vpn,

        /// <summary>
        ///     The Antivirus window router.
        /// </summary>
        AntivirusMain,

        /// <summary>
        ///     The Alert window router.
        /// </summary>
        Alert,

        /// <summary>
        ///     The Search window router.
        /// </summary>
        Search,

        /// <summary>
        ///     The AlternativeId window router.
        /// </summary>
        AlternativeId,

        /// <summary>
        ///     The Settings window router.
        /// </summary>
        Settings
    }
}
