/*
 * Callback contract that passes a CultureInfo to implementers and returns no value.
 */
using System.Globalization;

namespace Calvelix.Domain.Settings.Events
{
    public interface IListenLanguageChanged
    {
        void OnLanguageChange(CultureInfo culture);
    }
}
