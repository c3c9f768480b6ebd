namespace Calvelix.Domain.Settings.Events
{
    /// <summary>
    /// Contract for dark mode change, useful for external observers.
    /// </summary>
    public interface IListenDarkModeChanged
    {
        /// <summary>
        /// DarkMode changed listener
        /// </summary>
        /// <param name="isOn">isDarkMode value.</param>
        void OnDarkModeChanged(bool isOn);
    }
}
