using System.Globalization;

namespace Calvelix.Domain.Settings.Events
{
    /// <summary>
    /// Contract for language change, useful for external observers.
    /// </summary>
    public interface IListenLanguageChanged
    {
        /// <summary>
        /// Language changed listener
        /// </summary>
        /// <param name="culture">Culture value.</param>
        void OnLanguageChange(CultureInfo culture);
    }
}
