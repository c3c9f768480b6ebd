/*
 * Reason codes for turning off realtime protection; each value equals its own member name through
 * nameof.
 */
namespace TelleRen.RealtimeProtection.Constants;

public static class RealtimeProtectionTurnOffReasons
{
    public const string DoesntWorkAsExpected = nameof(DoesntWorkAsExpected);
    public const string SlowsDownDevice = nameof(SlowsDownDevice);
    public const string NotSureWhatItDoes = nameof(NotSureWhatItDoes);
    public const string DontNeedIt = nameof(DontNeedIt);
}
