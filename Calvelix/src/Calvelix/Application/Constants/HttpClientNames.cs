namespace Calvelix.Application.Constants;

/// <summary>
/// The names under which the HTTP clients are registered and resolved.
/// </summary>
public static class HttpClientNames
{
    public const string Basic = nameof(Basic);
    public const string BasicClientWithCustomTimeout = nameof(BasicClientWithCustomTimeout);
    public const string AnonymousClient = nameof(AnonymousClient);
    public const string AuthClient = nameof(AuthClient);
    public const string CoreClient = nameof(CoreClient);
    public const string CoreClientWithToken = nameof(CoreClientWithToken);
    public const string AnalyticsClient = nameof(AnalyticsClient);
    public const string CheckIfRestrictedModeClient = nameof(CheckIfRestrictedModeClient);
    public const string DohClient = nameof(DohClient);
    public const string NetworkPinger = nameof(NetworkPinger);
    public const string NotificationCenterClient = nameof(NotificationCenterClient);
    public const string WidgetClient = nameof(WidgetClient);

    /// <summary>
    /// The server status client's constructor parameter that takes its base address, and that
    /// address: the status host on this machine.
    /// </summary>
    public const string ServerStatusClientKey = "baseUrl";
    public const string ServerStatusClient = "http://localhost:5082/";
}
