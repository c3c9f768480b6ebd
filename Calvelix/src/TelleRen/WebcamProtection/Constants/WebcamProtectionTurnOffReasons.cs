/*
 * Reason codes for turning off webcam protection; each value equals its member name through
 * nameof.
 */
namespace TelleRen.WebcamProtection.Constants;

public static class WebcamProtectionTurnOffReasons
{
    public const string DontNeedFeature = nameof(DontNeedFeature);
    public const string DoesntWorkAsExpected = nameof(DoesntWorkAsExpected);
    public const string DisruptsWorkflow = nameof(DisruptsWorkflow);
}
