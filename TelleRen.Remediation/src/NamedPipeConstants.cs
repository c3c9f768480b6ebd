namespace TelleRen.Remediation;

public static class NamedPipeConstants
{
    /// <summary>
    /// The local port of the antivirus service's hubs.
    /// </summary>
    public const int ServiceHubPort = 34615;
}
