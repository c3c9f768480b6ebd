namespace Calvelix.Locations
{
    /// <summary>
    ///     Determines which view will be shown and which filters will be applied.
    /// </summary>
    public enum LocationViewType
    {
        /// <summary>
        ///     Indicates that all favorite locations will be shown.
        /// </summary>
        Favorite,

        /// <summary>
        ///     Indicates that all general (non-static ip and multihop) locations will be shown.
        /// </summary>
        General,

        /// <summary>
        ///     Indicates that all static IP locations will be shown.
        /// </summary>
        StaticIp,

        /// <summary>
        ///     Indicates that all MultiHop locations will be shown.
        /// </summary>
        Multihop,

        /// <summary>
        ///     Indicates that searched locations will be shown.
        /// </summary>
        Search
    }
}
