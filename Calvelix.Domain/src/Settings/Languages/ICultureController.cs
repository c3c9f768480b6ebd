/*
 * Contract for listing, reading, saving and switching the culture, which raises CultureChanged
 * with the new CultureInfo.
 */
using System.Globalization;

namespace Calvelix.Domain.Settings.Languages;

public interface ICultureController
{
    event EventHandler<CultureInfo> CultureChanged;
    List<CultureInfo> GetAvailableCultures();
    Task<CultureInfo> GetCurrentCulture();
    Task SaveCurrentCulture(CultureInfo value);
    void ChangeCulture(CultureInfo culture);
}
