/*
 * Reads the installed input languages from WPF's InputLanguageManager on the UI thread and returns
 * them as cultures. Execute.OnUIThread waits for the delegate to finish, so the captured array is
 * set before it is returned. Any failure is logged as a warning and gives an empty array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Application.Languages;

public class WindowsPreferredLanguagesProvider : IPreferredLanguagesProvider
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    public CultureInfo[] GetPreferredLanguages()
    {
        var preferredLanguages = Array.Empty<CultureInfo>();
        Execute.OnUIThread(() => { preferredLanguages = GetPreferredLanguagesCultures(); });

        return preferredLanguages;
    }

    private static CultureInfo[] GetPreferredLanguagesCultures()
    {
        try
        {
            // Cast throws if any item is not a CultureInfo; the catch below handles that.
            return InputLanguageManager.Current.AvailableInputLanguages.Cast<CultureInfo>().ToArray();
        }
        catch (Exception ex)
        {
            Logger.Warn(ex, "Failed to get preferred languages.");
            return Array.Empty<CultureInfo>();
        }
    }
}
