namespace Calvelix.Infrastructure.Endpoints;

/// <summary>
/// Fixed endpoints of the app's own clients. The analytics collector is expected on this machine.
/// </summary>
public static class Const
{
    public const string AnalyticsEndpoint = "http://127.0.0.1:5082/";
}
