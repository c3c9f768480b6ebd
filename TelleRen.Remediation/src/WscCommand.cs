namespace TelleRen.Remediation;

/// <summary>
/// The Windows Security Center remediation commands; each member's name is the hub method it
/// invokes.
/// </summary>
public enum WscCommand
{
    Enable,
    Disable,
    Update,
    Renew,
    Launch
}
