/*
 * Contract for sending analytics events, each made of a category, an action, an optional label and
 * an optional numeric value. TriggerEvent takes the category as an argument, while each other
 * method names its category in its own name and takes only the remaining parts.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Calvelix.Domain.Analytics
{
    public interface IAnalyticsController
    {
        /// <summary>
        /// The category is marked not localizable, so it should stay a fixed string such as those
        /// in AnalyticCategories. By default address information is left out and user info is
        /// included.
        /// </summary>
        Task TriggerEvent([Localizable(false)] string category, string action, string label = null, int? eventValue = null, bool isWithAddressInformation = false, bool isWithUserInfo = true);
        Task TriggerNonInteractiveEvent(string action, string label = null, int? eventValue = null);
        /// <summary>
        /// Only the VPN-state and button-click variants also expose the address and user-info
        /// flags; the rest always use the defaults set by their implementation.
        /// </summary>
        Task TriggerVpnStateEvent(string action, string label = null, int? eventValue = null, bool isWithAddressInformation = false, bool isWithUserInfo = true);
        Task TriggerScreenViewEvent(string action, string label = null, int? eventValue = null);
        Task TriggerDialogEvent(string action, string label = null, int? eventValue = null);
        Task TriggerButtonClickEvent(string action, string label = null, int? eventValue = null, bool isWithAddressInformation = false, bool isWithUserInfo = true);
        Task TriggerCheckBoxClickEvent(string action, string label = null, int? eventValue = null);
        Task TriggerSettingsChangeEvent(string action, string label = null, int? eventValue = null);
        Task TriggerAntivirusScanStateEvent(string action, string label = null, int? eventValue = null);
        Task TriggerAppStatusEvent(string action, string label = null, int? eventValue = null);
        Task TriggerMouseHoverEvent(string action, string label = null, int? eventValue = null);
        Task TriggerNotificationEvent(string action, string label = null, int? eventValue = null);
        Task TriggerFeatureRatingEvent(string action, string label = null, int? eventValue = null);
    }
}
