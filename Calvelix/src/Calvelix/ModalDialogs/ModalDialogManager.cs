/*
 * Shows the application's modal dialogs: each public Show method fills in its own dialog type key
 * and default button labels, then hands off to one private ShowWindow that builds a
 * ModalDialogViewModel. Before any dialog or supplied ModalAppScreen is displayed,
 * GetInitialWindowSize reads the stored settings to get a width and height, with the width always
 * fixed at 356. The finished screen goes to the injected modal window manager. The methods await
 * only the settings reads, then return once the window manager call returns.
 */
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Application.Languages;
using System;
using System.Threading.Tasks;
using System.Windows;
using Action = System.Action;
using Calvelix.Domain.Analytics;

namespace Calvelix.ModalDialogs
{
    public class ModalDialogManager : IModalDialogManager
    {
        private readonly IAnalyticsController analyticsController;
        private readonly IModalWindowManager modalWindowManager;
        /// <summary>
        /// The settings are read again on every dialog, so a mini mode or maximize change between
        /// two dialogs changes the size of the next one.
        /// </summary>
        private readonly SettingsStorageManager settingsStorageManager;
      
        public ModalDialogManager(IAnalyticsController analyticsController, IModalWindowManager modalWindowManager, SettingsStorageManager settingsStorageManager)
        {
            this.analyticsController = analyticsController;
            this.modalWindowManager = modalWindowManager;
            this.settingsStorageManager = settingsStorageManager;
        }


        public async Task ShowError(
            LocalizedString message,
            LocalizedString description,
            LocalizedString extraWaringText,
            LocalizedString usualActionText,
            LocalizedString callToActionText,
            LocalizedString alternativeActionText,
            Action usualAction = null,
            Action callToAction = null,
            Action alternativeAction = null,
            Action closeButtonAction = null,
            bool isCloseButtonHidden = false)
        {
            // Passes the "Error" type key, and is the only public method that forwards
            // extraWaringText; the others pass null.
            await ShowWindow("Error", message, description, extraWaringText,
                usualActionText, callToActionText, alternativeActionText,
                usualAction, callToAction, alternativeAction, closeButtonAction, isCloseButtonHidden);
        }

        public async Task ShowWarning(
            LocalizedString message,
            LocalizedString description,
            LocalizedString usualActionText,
            LocalizedString callToActionText,
            LocalizedString alternativeActionText,
            Action usualAction = null,
            Action callToAction = null,
            Action alternativeAction = null,
            Action closeButtonAction = null,
            bool isCloseButtonHidden = false)
        {
            // Same as ShowError with the "Warning" key, except that no extra warning text is
            // passed.
            await ShowWindow("Warning", message, description, null, usualActionText,
                callToActionText, alternativeActionText, usualAction, callToAction,
                alternativeAction, closeButtonAction, isCloseButtonHidden);
        }

        public async Task ShowOkMessage(
            LocalizedString message,
            LocalizedString description,
            LocalizedString usualActionText = null,
            Action usualAction = null,
            Action closeButtonAction = null)
        {
            // With no label given, the usual button is labelled with a LocalizedString built from
            // "OK". The call-to-action and alternative slots get null text and null callbacks, so
            // only the usual action and the close button carry callbacks here.
            await ShowWindow("Default", message, description, null, usualActionText ?? new LocalizedString("OK"), null, null, usualAction, null, null, closeButtonAction);
        }


        public async Task ShowReconnectMessage(
            LocalizedString message,
            LocalizedString description,
            LocalizedString reconnectActionText = null,
            LocalizedString alternativeActionText = null,
            Action reconnectAction = null,
            Action alternativeAction = null,
            Action closeButtonAction = null)
        {
            // The reconnect callback and its text go into the usual-action slot, with "Reconnect"
            // as the fallback label; the alternative slot stays optional.
            await ShowWindow("ReconnectMessage", message, description, null, reconnectActionText ?? new LocalizedString("Reconnect"), null, alternativeActionText, reconnectAction, null, alternativeAction, closeButtonAction);
        }

        public async Task ShowDownload(
            LocalizedString message,
            LocalizedString description,
            string newVersionChangelog,
            LocalizedString usualActionText,
            LocalizedString callToActionText,
            LocalizedString alternativeActionText,
            Action usualAction = null,
            Action callToAction = null,
            Action alternativeAction = null,
            Action closeButtonAction = null)
        {
            // The only caller that passes a changelog, and it always passes false, so the close
            // button is never hidden for update dialogs.
            await ShowWindow("UpdateAppMessage", message, description, null,
                usualActionText,
                callToActionText,
                alternativeActionText,
                usualAction,
                callToAction,
                alternativeAction,
                closeButtonAction,
                false,
                newVersionChangelog);
        }

        public async Task ShowModalAppScreen(ModalAppScreen modalAppScreen)
        {
            // X and Y become upper limits on the caller's screen through MaxWidth and MaxHeight;
            // its own width and height are not set here.
            Domain.Settings.Coordinates coordinates = await GetInitialWindowSize();
            modalAppScreen.MaxWidth = coordinates.X;
            modalAppScreen.MaxHeight = coordinates.Y;
            ShowModalWindow(modalAppScreen);
        }

        private async Task ShowWindow(
            string type,
            LocalizedString message,
            LocalizedString description,
            LocalizedString extraWaringText,
            LocalizedString usualActionText,
            LocalizedString callToActionText,
            LocalizedString alternativeActionText,
            Action usualAction,
            Action callToAction,
            Action alternativeAction,
            Action closeButtonAction,
            bool isCloseButtonHidden = false,
			string newVersionChangelog = null)
        {
            // The size is computed before the view model is built because the view model's
            // constructor takes X and Y as arguments.
            Domain.Settings.Coordinates coordinates = await GetInitialWindowSize();
            ModalDialogViewModel viewModel = new ModalDialogViewModel(this.analyticsController, type, message,
                description,
                extraWaringText,
                usualActionText,
                callToActionText,
                alternativeActionText,
                usualAction,
                callToAction,
                alternativeAction,
                closeButtonAction,
                coordinates.X,
                coordinates.Y,
                newVersionChangelog,
                isCloseButtonHidden);
            // Both ShowWindow and ShowModalAppScreen display through this one wrapper.
            ShowModalWindow(viewModel);
        }

        private async Task<Domain.Settings.Coordinates> GetInitialWindowSize()
        {
            // The order of checks decides the size: mini mode is checked first, so with mini mode
            // on and the window maximized the result is still 356 by 500.
            if (await settingsStorageManager.GetIsMinimodeEnabled())
            {
                return new Domain.Settings.Coordinates(356, 500);
            }

            if (await settingsStorageManager.GetIsWindowMaximized())
            {
                // When maximized, the height is the primary screen height from WPF
                // SystemParameters, which is given in device-independent units.
                return new Domain.Settings.Coordinates(356, SystemParameters.PrimaryScreenHeight);
            }

            // Otherwise only the stored height is kept and the width is replaced, so a stored size
            // of 1200 by 800 gives 356 by 800.
            Domain.Settings.Coordinates coordinates = await settingsStorageManager.GetInitialWindowSize();
            return new Domain.Settings.Coordinates(356, coordinates.Y);
        }

        private void ShowModalWindow(Screen viewModel)
        {
            modalWindowManager.ShowModalWindow(viewModel);
        }
    }
}
