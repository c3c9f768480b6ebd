namespace Calvelix.Settings.DesignSystem.Events
{
    /// <summary>
    /// Emits and subscribes for design system components busy mode events
    /// </summary>
    public record IsBusyDesignSystemComponentsModeChanged
    {
        /// <summary>
        /// Enables or disables busy mode for all design system components
        /// </summary>
        public required bool IsBusyModeEnabled { get; init; }
    }
}
