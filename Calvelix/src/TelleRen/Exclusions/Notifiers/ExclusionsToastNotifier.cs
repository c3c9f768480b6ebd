/*
 * Shows a toast after an exclusion is added or removed. Both public methods pass a fixed
 * translation key to ShowToast, which wraps it in a text notification model. The toast service
 * then shows it through ShowInActive, with TextNotificationViewModel as the view model type.
 */
using System.Threading.Tasks;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;

namespace TelleRen.Exclusions.Notifiers
{
    public class ExclusionsToastNotifier : IExclusionsToastNotifier
    {
        private readonly IToastNotificationService _toastNotificationService;

        public ExclusionsToastNotifier(IToastNotificationService toastNotificationService)
        {
            _toastNotificationService = toastNotificationService;
        }

        public async Task ShowExclusionAdded()
        {
            await ShowToast("Antivirus_Exclusions_Toast_Added");
        }

        public async Task ShowExclusionRemoved()
        {
            await ShowToast("Antivirus_Exclusions_Toast_Removed");
        }

        /// <summary>
        /// The argument is a translation key passed to TextNotificationModel, so each toast differs
        /// only by that key.
        /// </summary>
        private async Task ShowToast(string translationKey)
        {
            await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(
                new TextNotificationModel(translationKey));
        }
    }
}
