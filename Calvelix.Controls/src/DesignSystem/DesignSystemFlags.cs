namespace Calvelix.Controls.DesignSystem
{
    /// <summary>
    /// Global flags related to UI changes
    /// </summary>
    public static class DesignSystemFlags
    {
        /// <summary>
        /// True when the new design system should be applied, false if the legacy UI should be used
        /// </summary>
        public static bool UseNewDesignSystem { get; set; } = false;
    }
}
