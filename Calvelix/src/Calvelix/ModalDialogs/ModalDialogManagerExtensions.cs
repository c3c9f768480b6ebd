/*
 * Extension helpers that show an error dialog whose body is the contact-support message resource,
 * formatted with a given inner message. Each dialog has an OK close button and an alternative
 * action that publishes a ShowContactUsMessage through the supplied screen. The two overloads
 * differ only in the inner message: a DomainException wrapped in a LocalizedString, or a shortened
 * untranslated string passed as it is.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Domain.Errors;
using Calvelix.Application.Languages;
using Calvelix.Settings.Messages;

namespace Calvelix.ModalDialogs
{
    public static class ModalDialogManagerExtensions
    {
        public static async Task ShowErrorWithContactSupport(this IModalDialogManager modalDialogManager,
            LocalizedString headerText,
            DomainException dex,
            AppScreen screen)
        {
            // The lambda captures screen, and nothing is published until the dialog manager
            // invokes it.
            await modalDialogManager.ShowError(headerText,
                new LocalizedString(R.Error_With_Contact_Support_Message, new LocalizedString(dex)),
                closeButtonText: new LocalizedString(R.OK),
                alternativeActionAction: () => screen.Publish(new ShowContactUsMessage()));
        }

        public static async Task ShowErrorWithContactSupport(this IModalDialogManager modalDialogManager,
            LocalizedString headerText,
            ShortenedLocalizedStringWithoutTranslation msgWithoutTranslation,
            AppScreen screen)
        {
            await modalDialogManager.ShowError(headerText,
                new LocalizedString(R.Error_With_Contact_Support_Message, msgWithoutTranslation),
                closeButtonText: new LocalizedString(R.OK),
                alternativeActionAction: () => screen.Publish(new ShowContactUsMessage()));
        }
    }
}
