/*
 * Supplies the preferred languages as a CultureInfo array, synchronously.
 */
using System.Globalization;

namespace Calvelix.Domain.Settings.Languages;

public interface IPreferredLanguagesProvider
{
    CultureInfo[] GetPreferredLanguages();
}
