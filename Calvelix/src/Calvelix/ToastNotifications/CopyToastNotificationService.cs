using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;

namespace Calvelix.ToastNotifications
{
    /// <summary>
    /// Shows the same "copied" text toast on a chosen screen. Each method targets a fixed router,
    /// not the active one.
    /// </summary>
    public class CopyToastNotificationService : ICopyToastNotificationService
    {
        private readonly IToastNotificationService _toastNotificationService;

        public CopyToastNotificationService(IToastNotificationService toastNotificationService)
        {
            _toastNotificationService = toastNotificationService;
        }

        public Task ShowInAntivirus()
        {
            return _toastNotificationService.ShowInAntivirus<TextNotificationViewModel, TextNotificationModel>(CreateCopiedTextNotification());
        }

        public Task ShowInAlternativeId()
        {
            return _toastNotificationService.ShowInAlternativeId<TextNotificationViewModel, TextNotificationModel>(CreateCopiedTextNotification());
        }

        public Task ShowInVpn()
        {
            return _toastNotificationService.ShowInVpn<TextNotificationViewModel, TextNotificationModel>(CreateCopiedTextNotification());
        }

        public Task ShowInSettings()
        {
            return _toastNotificationService.ShowInSettings<TextNotificationViewModel, TextNotificationModel>(CreateCopiedTextNotification());
        }

        public Task ShowInActive()
        {
            return _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(CreateCopiedTextNotification());
        }

        /// <summary>
        /// A new model is made per call. A null parameter means the text takes no format argument.
        /// </summary>
        private static TextNotificationModel CreateCopiedTextNotification()
        {
            return new TextNotificationModel("CopiedToClipboard", null);
        }
    }
}
