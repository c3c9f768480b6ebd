using Calvelix.Domain.Analytics;
using Calvelix.ToastNotifications.Models;
using Calvelix.Utilities.Scheduling;
using Caliburn.Micro;

namespace Calvelix.ToastNotifications.ViewModels
{
    /// <summary>
    /// Text toast that closes after 4 seconds, shorter than the 6-second default.
    /// </summary>
    public class TextNotificationViewModel : ToastNotification
    {
        private static readonly TimeSpan _autoCloseAfter = TimeSpan.FromSeconds(4);

        public TextNotificationViewModel(TextNotificationModel model, IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController)
            : base(scheduler, eventAggregator, analyticsController, _autoCloseAfter)
        {
            TranslationKey = model.TranslationKey;
        }

        public string TranslationKey { get; }

        /// <summary>
        /// Equality uses only the translation key, so two toasts with the same key compare equal
        /// even if they are separate instances.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is not TextNotificationViewModel notification)
            {
                return false;
            }

            return TranslationKey == notification.TranslationKey;
        }

        public override int GetHashCode()
        {
            // The hash must match Equals. A null key hashes to 0.
            return TranslationKey == null ? 0 : TranslationKey.GetHashCode();
        }
    }
}
