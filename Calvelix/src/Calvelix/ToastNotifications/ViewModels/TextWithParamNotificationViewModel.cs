using Calvelix.Domain.Analytics;
using Calvelix.ToastNotifications.Models;
using Calvelix.Utilities.Scheduling;
using System.Globalization;
using Caliburn.Micro;

namespace Calvelix.ToastNotifications.ViewModels
{
    /// <summary>
    /// Text toast whose translated template takes one parameter.
    /// </summary>
    public class TextWithParamNotificationViewModel : TextNotificationViewModel
    {
        public TextWithParamNotificationViewModel(TextNotificationModel model, IScheduler scheduler, IEventAggregator eventAggregator, IAnalyticsController analyticsController) 
            : base(model, scheduler, eventAggregator, analyticsController)
        {
            // The invariant culture keeps number and date formatting of the parameter independent
            // of the user's locale. For example, a template "{0} items" with 3 gives "3 items".
            TextContent = string.Format(CultureInfo.InvariantCulture, GetTranslation(model.TranslationKey).Text, model.TranslationParameter);
        }

        public string TextContent { get; }
    }
}
