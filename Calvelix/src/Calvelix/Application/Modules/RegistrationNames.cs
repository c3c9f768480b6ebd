/*
 * Keys for named dependency registrations, so several instances of one service type, such as
 * multiple HTTP clients or databases, can be told apart at resolution.
 */
namespace Calvelix.Application.Modules;

public static class RegistrationNames
{
    public const string CoreTokenHttpClient = "coreTokenHttpClient";
    public const string AuthorizationHttpClient = "authorizationHttpClient";
    public const string CoreApiHttpClient = "coreApiHttpClient";
    /// <summary>
    /// Distinct from CoreApiHttpClient, so the two clients can be registered and resolved
    /// separately.
    /// </summary>
    public const string CoreApiHttpClientWithDefaultTimeout = "coreApiHttpClientWithDefaultTimeout";
    public const string DohHttpClient = "dohHttpClient";
    public const string RestrictedModeHttpClient = "restrictedModeHttpClient";
    public const string PingerHttpClient = "pingerHttpClient";
    public const string SettingsDatabase = "settingsDatabase";
    public const string AnalyticsDatabase = "analyticsDatabase";
    public const string CalvelixServiceChecker = "calvelixServiceChecker";
}
