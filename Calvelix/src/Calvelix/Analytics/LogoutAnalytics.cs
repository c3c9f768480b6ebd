/*
 * Sends a Logout analytics event whenever settings storage raises its token-fetch error event,
 * once SubscribeToEvents has attached the handler.
 */
using System;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;

namespace Calvelix.Analytics;

public class LogoutAnalytics
{
    private readonly IAnalyticsController _analyticsController;
    private readonly SettingsStorage _settings;

    public LogoutAnalytics(IAnalyticsController analyticsController, SettingsStorage settings)
    {
        _analyticsController = analyticsController;
        _settings = settings;
    }

    public void SubscribeToEvents()
    {
        _settings.FetchTokenFromDatabaseError += OnFetchTokenFromDatabaseError;
    }

    /// <summary>
    /// The handler is async void to match the parameterless event, so whoever raises the event
    /// neither waits for the send nor sees its outcome.
    /// </summary>
    private async void OnFetchTokenFromDatabaseError()
    {
        await _analyticsController.TriggerEvent(
            "Logout",
            "FetchTokenFromDatabaseError");
    }
}
