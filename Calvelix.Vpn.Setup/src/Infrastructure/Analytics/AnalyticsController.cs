/*
 * Sends named events to an analytics client and logs each one first. Each category method fixes a
 * category constant and hands off to TriggerEvent. TriggerEvent turns the optional number into
 * text with GetValue and passes the address and user-info flags through to the client. Only the
 * VPN state and button click methods let callers set those two flags; the rest use the defaults,
 * address info off and user info on.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Analytics;

namespace Calvelix.Infrastructure.Analytics
{
    public class AnalyticsController : IAnalyticsController
    {
        /// <summary>
        /// Every event goes out through this injected client; the controller itself keeps no other
        /// state.
        /// </summary>
        private readonly AnalyticsClient _analyticsClient;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public AnalyticsController(AnalyticsClient analyticsClient)
        {
            _analyticsClient = analyticsClient;
        }

        /// <summary>
        /// The log line is written before the client call is awaited, so it appears even if sending
        /// fails. The raw nullable value is logged, so a null prints as an empty pair of brackets.
        /// </summary>
        public async Task TriggerEvent(string category, string action, string label, int? eventValue = null, bool isWithAddressInformation = false,
            bool isWithUserInfo = true)
        {
            Logger.Info($"Triggered event: category [{category}] action [{action}] label [{label}] value [{eventValue}]");
            // The client gets a string, not the int: GetValue has already mapped null or negative
            // values to an empty string.
            await _analyticsClient.TriggerEvent(category,
                action,
                label,
                GetValue(eventValue),
                isWithAddressInformation,
                isWithUserInfo);
        }

        public async Task TriggerNonInteractiveEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.NonInteractiveEvent, action, label, eventValue);
        }

        /// <summary>
        /// One of only two wrappers that pass the address and user-info flags through instead of
        /// leaving them at the defaults.
        /// </summary>
        public async Task TriggerVpnStateEvent(string action, string label = null, int? eventValue = null, bool isWithAddressInformation = false, 
            bool isWithUserInfo = true)
        {
            await TriggerEvent(AnalyticsConstants.Category.VpnState, action, label, eventValue, isWithAddressInformation, isWithUserInfo);
        }

        public async Task TriggerScreenViewEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.ScreenView, action, label, eventValue);
        }

        public async Task TriggerDialogEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.DialogEvent, action, label, eventValue);
        }

        /// <summary>
        /// Passes the address and user-info flags through, like the VPN state method.
        /// </summary>
        public async Task TriggerButtonClickEvent(string action, string label = null, int? eventValue = null, bool isWithAddressInformation = false,
            bool isWithUserInfo = true)
        {
            await TriggerEvent(AnalyticsConstants.Category.ButtonClick, action, label, eventValue, isWithAddressInformation, isWithUserInfo);
        }

        public async Task TriggerCheckBoxClickEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.CheckBoxSwitch, action, label, eventValue);
        }

        public async Task TriggerSettingsChangeEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.SettingsChange, action, label, eventValue);
        }

        public async Task TriggerAntivirusScanStateEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.AntivirusScanState, action, label, eventValue);
        }

        public async Task TriggerAppStatusEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.AppStatus, action, label, eventValue);
        }

        public async Task TriggerMouseHoverEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.MouseHover, action, label, eventValue);
        }

        public async Task TriggerNotificationEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.Notification, action, label, eventValue);
        }

        public async Task TriggerFeatureRatingEvent(string action, string label = null, int? eventValue = null)
        {
            await TriggerEvent(AnalyticsConstants.Category.FeatureRating, action, label, eventValue);
        }

        /// <summary>
        /// The pattern `is &gt;= 0` is false for null, so null and negative values both become
        /// empty. For example, 5 gives "5", 0 gives "0", and -1 or null gives "".
        /// </summary>
        private static string GetValue(int? value)
        {
            return value is >= 0 ? value.ToString() : string.Empty;
        }
    }
}
