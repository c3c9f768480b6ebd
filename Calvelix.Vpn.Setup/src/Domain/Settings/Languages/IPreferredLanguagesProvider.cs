/*
 * Contract that returns an array of CultureInfo values synchronously.
 */
using System.Globalization;

namespace Calvelix.Domain.Settings.Languages
{
    public interface IPreferredLanguagesProvider
    {
        CultureInfo[] GetPreferredLanguages();
    }
}
