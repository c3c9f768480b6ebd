namespace Calvelix.Application.Constants;

/// <summary>
/// The names under which the shared LiteDB databases are registered and resolved (the referral and
/// beta-testing registrations resolve the settings database as "settingsDatabase").
/// </summary>
public static class DbName
{
    public const string Settings = "settingsDatabase";
    public const string Analytics = "analyticsDatabase";
}
