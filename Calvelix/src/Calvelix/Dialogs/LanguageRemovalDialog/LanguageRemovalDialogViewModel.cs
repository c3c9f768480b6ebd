/*
 * Dialog view model that stores that the language-removal notice was shown, then closes, whichever
 * way the dialog is left. ShowLanguageRemovalPage first publishes a request to open the
 * languages-removal page in the browser.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;
using System;
using System.Threading.Tasks;
using Calvelix.Common.Browsing.Messages;

namespace Calvelix.Dialogs.LanguageRemovalDialog;

public class LanguageRemovalDialogViewModel : DialogScreen
{
    private readonly SettingsStorage _settingsStorage;

    public LanguageRemovalDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController, SettingsStorage settingsStorage)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// Closing the window goes through the same save, so the flag is stored even when the user only
    /// dismisses the dialog.
    /// </summary>
    public Action CloseAction => async () =>
    {
        await SaveIsLanguagesRemovalShown();
        await TryCloseAsync();
    };

    public async Task SaveIsLanguagesRemovalShown()
    {
        await _settingsStorage.SaveIsLanguagesRemovalShown(true);
        await TryCloseAsync();
    }

    public async Task ShowLanguageRemovalPage()
    {
        var message = new ShowBrowserMessage(LinkType.LanguagesRemoval);
        await EventAggregator.PublishOnUIThreadAsync(message);

        // The page is requested before the flag is saved and the dialog closed.
        await SaveIsLanguagesRemovalShown();
    }

    public delegate LanguageRemovalDialogViewModel Factory();
}
