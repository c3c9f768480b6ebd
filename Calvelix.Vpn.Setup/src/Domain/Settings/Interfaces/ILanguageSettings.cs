/*
 * Exposes the language as a settable string and a read-only CultureInfo, plus an async manual
 * change that returns the resulting culture.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface ILanguageSettings
    {
        event EventArgs.LanguageChangedEventHandler LanguageChange;
        string Language { get; set; }
        CultureInfo UserLanguage { get; }
        Task<CultureInfo> ChangeUserManuallyLanguage(string language);
    }
}
