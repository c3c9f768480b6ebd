/*
 * Reacts to custom location import events published through Caliburn.Micro's event aggregator. A
 * successful import shows a toast in the settings area carrying the event's file name, and a
 * failed import opens a warning dialog. Neither handler uses its cancellation token.
 */
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Locations.CustomLocation.Events;
using Calvelix.ToastNotifications;
using System.Threading;
using Calvelix.Application.Resources;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using System.Threading.Tasks;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Locations.CustomLocation.Notifiers
{
    public class CustomLocationNotifier(IToastNotificationService toastNotificationService, ILegacyDialogManager dialogManager) : IHandle<CustomLocationImported>, IHandle<CustomLocationImportFailed>
    {
        private readonly IToastNotificationService _toastNotificationService = toastNotificationService;
        private readonly ILegacyDialogManager _dialogManager = dialogManager;

        public async Task HandleAsync(CustomLocationImported message, CancellationToken cancellationToken)
        {
            // The event's file name becomes the parameter of the localized success text.
            await ShowImportSuccessNotification(message.FileName);
        }

        public async Task HandleAsync(CustomLocationImportFailed message, CancellationToken cancellationToken)
        {
            await ShowImportErrorDialog();
        }

        private async Task ShowImportErrorDialog()
        {
            // Only a primary action text is passed, with no secondary action or callback.
            await _dialogManager.Show(
                    dialogType: DialogIconType.Warning,
                    header: Texts.CustomLocation_ErrorDialog_ImportError,
                    message: Texts.CustomLocation_ErrorDialog_WeEncounteredErrorWhileTryingToImport,
                    primaryActionText: Texts.OkScreen_ButtonText_GotIt
                    );
        }

        private async Task ShowImportSuccessNotification(string locationName)
        {
            // The model is built from the resource key's name, taken with nameof, rather than from
            // its translated text, together with the location name as the parameter.
            await _toastNotificationService.ShowInSettings<TextWithParamNotificationViewModel, TextNotificationModel>(
                new TextNotificationModel(nameof(Texts.CustomLocation_SuccessNotification_ConfigImportedSuccessfully), locationName));
        }
    }
}
