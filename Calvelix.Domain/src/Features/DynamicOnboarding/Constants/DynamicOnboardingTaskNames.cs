/*
 * Holds onboarding task identifiers as camelCase strings, each prefixed by its product: vpn, av,
 * alert, altID or search.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Constants;

public static class DynamicOnboardingTaskNames
{
    public const string VpnIntro = "vpnIntro";
    public const string VpnShowDashboard = "vpnShowDashboard";
    public const string VpnShowLocations = "vpnShowLocations";
    public const string VpnFirstConnection = "vpnFirstConnection";
    /// <summary>
    /// The antivirus values use the shorter av prefix, and the AltId values are written altID with
    /// a capital ID, so these strings differ from their member names.
    /// </summary>
    public const string AntivirusScan = "avScan";
    public const string AntivirusConfiguration = "avConfiguration";
    public const string AlertEnterEmail = "alertEnterEmail";
    public const string AlertVerifyEmail = "alertVerifyEmail";
    public const string AltIdCreateEmail = "altIDCreateEmail";
    public const string AltIdGeneratedEmail = "altIDGeneratedEmail";
    public const string AltIdExplainUsage = "altIDExplainUsage";
    public const string AltIdExplainReceiving = "altIDExplainReceiving";
    public const string AltIdExplainForwarding = "altIDExplainForwarding";
    public const string AltIdVerifyEmail = "altIDVerifyEmail";
    public const string SearchMakeQuery = "searchMakeQuery";
}
