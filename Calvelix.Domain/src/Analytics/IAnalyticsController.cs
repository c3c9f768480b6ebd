/*
 * Contract for sending analytics events. It has one general TriggerEvent that takes an explicit
 * category, methods named after AnalyticCategories entries that take an action, label and value,
 * and three methods that take an EventData object.
 */
using System.ComponentModel;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;

namespace Calvelix.Domain.Analytics;

public interface IAnalyticsController
{
    /// <summary>
    /// Localizable(false) marks category as a fixed key, not display text. When a call goes through
    /// this interface, the defaults of every optional parameter here come from the interface, not
    /// from the implementation.
    /// </summary>
    Task TriggerEvent([Localizable(false)] string category,
        string action,
        string? label = null,
        int? eventValue = null,
        bool isWithAddressInformation = false,
        bool isWithUserInfo = true,
        bool isWithQuickAutoConnectInfo = true);

    Task TriggerNonInteractiveEvent(string action, string? label = null, int? eventValue = null);

    /// <summary>
    /// The label is a ConnectionChangeIntent value rather than a string, and it defaults to
    /// Unknown.
    /// </summary>
    Task TriggerVpnStateEvent(string action,
        ConnectionChangeIntent label = ConnectionChangeIntent.Unknown,
        int? eventValue = null,
        bool isWithAddressInformation = false,
        bool isWithUserInfo = true);

    /// <summary>
    /// Its label default differs from the other string labels: it is empty rather than null.
    /// </summary>
    Task TriggerDynamicMultiHopVpnStateEvent(string action,
        string? label = "",
        int? eventValue = null,
        bool isWithAddressInformation = false,
        bool isWithUserInfo = true);

    Task TriggerScreenViewEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerDialogEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerButtonClickEvent(string action,
        string? label = null,
        int? eventValue = null,
        bool isWithAddressInformation = false,
        bool isWithUserInfo = true);

    Task TriggerCheckBoxClickEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerAntivirusScanStateEvent(string action, string? label = null, int? eventValue = null);

    /// <summary>
    /// The Status, SettingsChange and Onboarding events take an EventData object instead of
    /// separate action, label and value arguments.
    /// </summary>
    Task TriggerStatusEvent(EventData eventData);

    Task TriggerSettingsChangeEvent(EventData eventData);

    Task TriggerAppStatusEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerMouseHoverEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerNotificationEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerFeatureRatingEvent(string action, string? label = null, int? eventValue = null);

    Task TriggerOnboardingEvent(EventData eventData);
}
