/*
 * Maps UI and app events onto one category, action, label and value shape and passes them to the
 * analytics client. Each Trigger...Event wrapper fixes a category string and forwards to
 * TriggerEvent. TriggerEvent logs the four parts to the "UserSteps" logger, normalises the value
 * and builds the EventData that the client turns into a request. The defaults are address info
 * off, user info on and quick-auto-connect info on. Only the VPN-state, dynamic multi-hop and
 * button-click wrappers pass the address and user flags through, and no wrapper passes the
 * quick-auto-connect flag, so it always stays true through them.
 */
using System.Globalization;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Analytics;

public class AnalyticsController : IAnalyticsController
{
    private static readonly Logger _logger = LogManager.GetLogger("UserSteps");
    private readonly IAnalyticsClient _analyticsClient;

    public AnalyticsController(IAnalyticsClient analyticsClient)
    {
        _analyticsClient = analyticsClient;
    }

    public async Task TriggerEvent(string category, string action, string label, int? eventValue = null,
        bool isWithAddressInformation = false, bool isWithUserInfo = true, bool isWithQuickAutoConnectInfo = true)
    {
        // The log line is written before the value is normalised, so a negative value shows in the
        // log but is sent as an empty string.
        _logger.Info($"{category} || {action} || {label} || {eventValue}");
        var eventData = new Models.EventData
        {
            Category = category, Action = action, Label = label, EventValue = CheckEventValue(eventValue),
            IsWithAddressInformation = isWithAddressInformation, IsWithUserInfo = isWithUserInfo,
            IsWithQuickAutoConnectInfo = isWithQuickAutoConnectInfo
        };
        await _analyticsClient.TriggerEvent(eventData);
    }

    public async Task TriggerNonInteractiveEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("non-interactive", action, label, eventValue);
    }

    public async Task TriggerVpnStateEvent(string action, ConnectionChangeIntent label = ConnectionChangeIntent.Unknown,
        int? eventValue = null, bool isWithAddressInformation = false, bool isWithUserInfo = true)
    {
        // The enum's description text becomes the label, so events with no intent given are
        // labelled with the description of ConnectionChangeIntent.Unknown.
        await TriggerEvent("VpnState", action, label.ToDescription(), eventValue,
            isWithAddressInformation, isWithUserInfo);
    }

    public async Task TriggerDynamicMultiHopVpnStateEvent(string action, string label = "",
        int? eventValue = null, bool isWithAddressInformation = false, bool isWithUserInfo = true)
    {
        // Uses the same "VpnState" category as TriggerVpnStateEvent but takes a free-text label,
        // which defaults to an empty string rather than null.
        await TriggerEvent("VpnState", action, label, eventValue, isWithAddressInformation,
            isWithUserInfo);
    }

    public async Task TriggerScreenViewEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("ScreenView", action, label, eventValue);
    }

    public async Task TriggerDialogEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("Dialog", action, label, eventValue);
    }

    public async Task TriggerButtonClickEvent(string action, string? label = null, int? eventValue = null,
        bool isWithAddressInformation = false, bool isWithUserInfo = true)
    {
        await TriggerEvent("ButtonClick", action, label, eventValue,
            isWithAddressInformation, isWithUserInfo);
    }

    public async Task TriggerCheckBoxClickEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("CheckBoxClick", action, label, eventValue);
    }

    public async Task TriggerAntivirusScanStateEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("AntivirusScanState", action, label, eventValue);
    }

    /// <summary>
    /// Only Action, Label and Value are read from this EventData; the address, user and
    /// quick-auto-connect flags take TriggerEvent's defaults.
    /// </summary>
    public async Task TriggerSettingsChangeEvent(EventData eventData)
    {
        await TriggerEvent("SettingsChange", eventData.Action, eventData.Label, eventData.Value);
    }

    public async Task TriggerAppStatusEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("AppStatus", action, label, eventValue);
    }

    public async Task TriggerStatusEvent(EventData eventData)
    {
        await TriggerEvent("Status", eventData.Action, eventData.Label, eventData.Value);
    }

    public async Task TriggerMouseHoverEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("MouseHover", action, label, eventValue);
    }

    public async Task TriggerNotificationEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("Notification", action, label, eventValue);
    }

    public async Task TriggerFeatureRatingEvent(string action, string? label = null, int? eventValue = null)
    {
        await TriggerEvent("FeatureRating", action, label, eventValue);
    }

    public async Task TriggerOnboardingEvent(EventData eventData)
    {
        // The category is lowercase "onboarding", unlike most of the categories above, and the
        // receiving side will see it exactly as written.
        await TriggerEvent("onboarding", eventData.Action, eventData.Label, eventData.Value);
    }


    /// <summary>
    /// null or negative values become an empty string, while zero and above become invariant
    /// digits, for example -1 gives "", 0 gives "0" and 1500 gives "1500" with no group separator.
    /// </summary>
    private static string CheckEventValue(int? eventValue) =>
        eventValue.HasValue && eventValue >= 0 ? eventValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
}
